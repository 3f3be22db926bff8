// Stand-in for the Storekit billing plugin's C# layer (beside the plugin interfaces this tree holds); its native side is stubs/Sdks/Storekit.
namespace Velvovik.Storekit.api.models
{
    /// <summary>
    /// One item a product grants (ID and quantity), as sent with the purchase for validation.
    /// </summary>
    public class StorekitItemDetails
    {
        public StorekitItemDetails(string itemId, string quantity)
        {
            this.ItemId = itemId;
            this.Quantity = quantity;
        }

        public string ItemId { get; private set; }

        public string Quantity { get; private set; }
    }
}
