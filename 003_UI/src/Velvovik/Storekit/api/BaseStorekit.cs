// Stand-in for the Storekit billing plugin's C# layer (beside the plugin interfaces this tree holds); its native side is stubs/Sdks/Storekit.
using System.Collections.Generic;
using System.Linq;
using Velvovik.Storekit.api.models;

namespace Velvovik.Storekit.api
{
    /// <summary>
    /// The plugin's front: it knows the products, starts purchases and reports every outcome to
    /// the listener.
    /// </summary>
    public abstract class BaseStorekit
    {
        protected readonly IStorekitListener listener;
        protected readonly IProductDetailsProvider detailsProvider;
        protected readonly List<StorekitProduct> products = new List<StorekitProduct>();

        protected BaseStorekit(IStorekitListener listener, IProductDetailsProvider detailsProvider)
        {
            this.listener = listener;
            this.detailsProvider = detailsProvider;
        }

        public abstract void Initialize();

        public abstract void PurchaseProduct(string productId);

        public List<StorekitProduct> GetAllProducts()
        {
            return new List<StorekitProduct>(this.products);
        }

        protected StorekitProduct FindProduct(string productId)
        {
            return this.products.FirstOrDefault(p => p.ProductId == productId);
        }
    }
}
