// Stand-in for the Storekit billing plugin's C# layer (beside the plugin interfaces this tree holds); its native side is stubs/Sdks/Storekit.
using System;

namespace Velvovik.Storekit.api.models
{
    /// <summary>
    /// A product of the store: its ID, type, localized price and, once bought, its receipt.
    /// </summary>
    [Serializable]
    public class StorekitProduct
    {
        public StorekitProduct(string productId, StorekitProductType type, string price)
        {
            this.ProductId = productId;
            this.Type = type;
            this.Price = price;
        }

        public string ProductId { get; private set; }

        public StorekitProductType Type { get; private set; }

        public string Price { get; private set; }

        public StorekitReceipt Receipt { get; set; }
    }
}
