/*
 * Adapts a store-kit provider to the game's payment processor interface. Once global state
 * initializes, it registers every distinct configured SKU with the provider and starts it; on
 * success it caches the product list and consumes any purchases still awaiting consumption. A
 * purchase shows a loading popup, asks the provider to buy, records the order ID on success and
 * consumes the product. The consume callback raises OnRestorePending for a product found in the
 * pending list and otherwise raises OnSuccess after the loading popup closes. Provider purchase
 * and consume callbacks are ignored until initialization succeeds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Velvovik.Storekit.api;
using Velvovik.Storekit.providers.jc;
using State;
using UI.Popup;
using Util;
using Analytics.Events;
using BundledItem = GameConfig.StoreConfig.BundledItem;

namespace Store.Payment {
    public sealed class StoreKitPaymentProcessor : IPaymentProcessor, IStorekitListener {
        private const string ANDROID_LICENSEKEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        private StorekitProvider provider;
        private List<StorekitProduct> products;
        /// <summary>
        /// Products found ready to consume at startup; their consume callbacks are reported as
        /// restores rather than new purchases.
        /// </summary>
        private List<StorekitProduct> pendingPurchases;

        public StoreKitPaymentProcessor() {
            LastTransactionID = string.Empty;
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }

        public StorekitProduct PurchasedProduct { get; private set; }

        public bool Initialized { get; private set; }

        #region Events

        /// <summary>
        /// Each event starts with an empty delegate so Invoke needs no null check.
        /// </summary>
        public event Action OnSuccess = delegate { };
        public event Action<StorekitProduct> OnRestorePending = delegate { };
        public event Action<StorekitPurchaseFailure> OnFailure = delegate { };

        #endregion

        #region Events from OBVATO IStorekitListener Provider

        // Implementation of OnPurchasesSuccess with StorekitProduct
        public void OnPurchaseSuccess(StorekitProduct product) {
            //drop the product from the pending purchases and consume it
            //so that the user can buy the same item again
            if (Initialized) {
                LastTransactionID = product.Receipt.ReceiptObject.PayloadObject.ReceiptData.orderId;
                // Removing the product from the pending list first makes its consume callback
                // count as a new purchase rather than a restore.
                var pendingPurchase = pendingPurchases.FirstOrDefault(purchase => purchase.ProductId == product.ProductId);
                if (pendingPurchase != null) {
                    pendingPurchases.Remove(pendingPurchase);
                }
                provider.ConsumeProduct(product);
            }
        }

        // Implementation of OnPurchasesFail with StorekitProduct
        public void OnPurchaseFail(StorekitProduct product, StorekitPurchaseFailure failureReason, string error) {
            if (Initialized) {
                LastTransactionID = string.Empty;
                LastErrorMessage = error;
                // Clears the transaction ID and keeps the error text, then raises the failure only
                // after any loading popup has closed.
                HideLoadingPopup(() => OnFailure.Invoke(failureReason));
            }
        }

        // Implementation of OnConsumeSuccess with StorekitProduct
        public void OnConsumeSuccess(StorekitProduct product) {
            //finish processing our bonus items for the purchase
            if (Initialized) {
                // Matched by product ID, so at most one pending entry is handled per consume
                // callback.
                var pendingPurchase = pendingPurchases.FirstOrDefault(purchase => purchase.ProductId == product.ProductId);
                if (pendingPurchase != null) {
                    OnRestorePending.Invoke(pendingPurchase);
                    pendingPurchases.Remove(pendingPurchase);
                } else {
                    HideLoadingPopup(() => OnSuccess.Invoke());
                }
            }
        }

        // Implementation of OnConsumeFail with error and StorekitProduct
        public void OnConsumeFail(string error, StorekitProduct product) {}
        public void OnPurchasesRestoreSuccess() {}
        public void OnPurchasesRestoreFail(string error) {}

        public void OnInitializeSuccess() {
            products = provider.GetAllProducts();
            Initialized = true;

            GlobalState.EventService.Dispatch(new StorekitInitailizedEvent());

            RestorePendingPurchases();
        }

        public void OnInitializeFail(string error) {
            // The error popup is shown only in non-debug builds and only to users whose maxLevel
            // is above 1.
            if (Debug.isDebugBuild == false && GlobalState.User.maxLevel > 1) {
                StoreHelper.ShowGenericPopup("Error", "There was an error initializing in-app purchasing");
            }
        }

        public void OnPurchaseInitiatedFromStore(StorekitProduct product) {}

        #endregion

        #region Storekit Helper Methods

        public string LastTransactionID { get; private set; }

        public string LastErrorMessage { get; private set; }

        public void Purchase(string sku) {
            if (provider != null && Initialized) {
                StoreHelper.ShowLoadingPopup();
                // The provider is asked to buy one second after the loading popup is shown.
                FrameUtil.AfterDelay(1f, () => provider.PurchaseProduct(sku));
            } else {
                // Without a provider or before initialization, the failure is raised at once with
                // reason Unknown and no popup.
                OnFailure.Invoke(StorekitPurchaseFailure.Unknown);
            }
        }

        public bool CheckSKU(string sku) {
            return products != null 
                && Initialized 
                && products.Any(product => product.ProductId == sku);
        }

        /// <summary>
        /// Returns an empty string when products are not loaded or the SKU is unknown.
        /// </summary>
        public string LocalizedPriceStringForSKU(string sku) {
            var localizedPriceString = string.Empty;

            if (products != null && Initialized) {
                var product = products.FirstOrDefault(p => p.ProductId == sku);
                if (product != null) {
                    localizedPriceString = product.Price;
                }
            }
            return localizedPriceString;
        }

        private void HideLoadingPopup(Action callback) {
            var popup = GlobalState.PopupService.CurrentPopup;

            // Only the generic loading popup is closed. The callback is added as a close action
            // that runs five frames after closing, and the list is created if the popup has none;
            // with any other popup or none, the callback runs at once.
            if (popup != null && popup.Config.Type == PopupType.GenericLoading) {
                popup.Config.closeActions = popup.Config.closeActions ?? new List<Action>();
                popup.Config.closeActions.Add(() => FrameUtil.AfterFrames(5, callback));
                popup.CloseIgnoringBlockade();
            } else {
                callback.Invoke();
            }
        }

        #endregion

        #region helpers
        private void RestorePendingPurchases() {
            pendingPurchases = provider.GetReadyToConsume();
            foreach (var product in pendingPurchases) {
                provider.ConsumeProduct(product);
            }
        }
        #endregion

        #region Initialization
        private void OnGSInitialized(GSInitializedEvent gameEvent) {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);

            // SKUs may repeat across store entries; the dictionary keeps each one once, with 0 as
            // its value.
            var skus = new Dictionary<string, int>();
            foreach (var entry in SingletonBehaviour<GlobalState>.Instance.Config.stores.entries) {
                foreach (var item in entry.skus) {
                    if (!skus.ContainsKey(item.sku)) {
                        skus.Add(item.sku, 0);
                    }
                }
            }

            var details = new Details.StorekitProductDetailsProvider();
            provider = new JCStorekitProvider(skus, details, false, StorekitStore.Google, ANDROID_LICENSEKEY, null);
            provider.AddListener(this);
            provider.Initialize();
        }
        #endregion
    }
}
