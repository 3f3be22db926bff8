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
