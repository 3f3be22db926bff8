// Stand-in for the Storekit billing plugin's C# layer (beside the plugin interfaces this tree holds); its native side is stubs/Sdks/Storekit.
using System.Collections.Generic;
using System.Linq;
using Velvovik.Storekit.api.models;
using Velvovik.Storekit.native;

namespace Velvovik.Storekit.api
{
    /// <summary>
    /// The plugin on the Google store: products are the given IDs (the value is the product
    /// type), purchases go to the native store and, with autoConsume, are consumed at once so
    /// they can be bought again.
    /// </summary>
    public class JCStorekit : BaseStorekit
    {
        private readonly IDictionary<string, int> productIds;
        private readonly bool autoConsume;
        private readonly StorekitStore store;
        private readonly string licenseKey;

        public JCStorekit(IDictionary<string, int> productIds, IStorekitListener listener, IProductDetailsProvider detailsProvider, bool autoConsume, StorekitStore store, string licenseKey)
            : base(listener, detailsProvider)
        {
            this.productIds = productIds;
            this.autoConsume = autoConsume;
            this.store = store;
            this.licenseKey = licenseKey;
        }

        public override void Initialize()
        {
            if (!NativeStorekit.IsAvailable)
            {
                this.listener.OnInitializeFail(new StorekitFailure(StorekitFailureReason.PurchasingUnavailable, string.Empty));
                return;
            }
            this.products.Clear();
            foreach (var pair in this.productIds)
            {
                this.products.Add(new StorekitProduct(pair.Key, (StorekitProductType)pair.Value, string.Empty));
            }
            this.listener.OnInitializeSuccess();
        }

        public override void PurchaseProduct(string productId)
        {
            StorekitProduct product = FindProduct(productId);
            if (product == null)
            {
                this.listener.OnPurchaseFail(new StorekitProduct(productId, StorekitProductType.Unknown, string.Empty),
                    new StorekitFailure(StorekitFailureReason.ProductUnavailable, productId));
                return;
            }
            // The details go with the purchase to the store's validation.
            StorekitProductDetails details = this.detailsProvider.GetProductDetails(productId);
            NativeStorekit.Purchase(productId, this.productIds.Keys,
                orderId => this.OnPaid(product, orderId),
                reason => this.listener.OnPurchaseFail(product, new StorekitFailure(StorekitFailureReason.PurchasingUnavailable, reason)));
        }

        private void OnPaid(StorekitProduct product, string orderId)
        {
            product.Receipt = new StorekitReceipt
            {
                productId = product.ProductId,
                orderId = orderId,
                shouldTrack = true,
                ReceiptObject = new StorekitReceiptObject { Store = this.store.ToString(), TransactionID = orderId }
            };
            this.listener.OnPurchaseSuccess(product);
            if (this.autoConsume)
            {
                this.listener.OnConsumeSuccess(product);
            }
        }
    }
}
