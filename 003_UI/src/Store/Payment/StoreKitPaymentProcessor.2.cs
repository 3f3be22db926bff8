/*
 * Connects the Storekit library to the store's payment processor interface for the Google store.
 * Construction only waits for global initialization; then the unique SKUs from every configured
 * store are handed to a new provider, which reports back through the listener methods here.
 * Purchase shows a loading popup and asks the provider a second later. OnPurchaseSuccess records
 * the order ID, and OnConsumeSuccess or OnPurchaseFail then raise this class's events, after the
 * loading popup has closed if one is showing. Purchase callbacks do nothing until initialization
 * has succeeded.
 */
using Velvovik.Storekit.api;
using Velvovik.Storekit.api.models;
using System;
using System.Collections.Generic;
using System.Linq;
using Store.Details;
using UI.Popup;
using Util;

namespace Store.Payment
{
    public sealed class StoreKitPaymentProcessor : IPaymentProcessor, IStorekitListener
    {
        private const string ANDROID_LICENSEKEY = "YOUR_ANDROID_LICENSE_KEY";
        private BaseStorekit provider;
        /// <summary>
        /// Filled when initialization succeeds; until then SKU checks return false and price
        /// lookups return an empty string.
        /// </summary>
        private List<StorekitProduct> products;

        public StoreKitPaymentProcessor()
        {
            LastTransactionID = string.Empty;
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }

        public StorekitProduct PurchasedProduct { get; private set; }

        /// <summary>
        /// True when storekit has finished initializing, false until then or if Storekit fails to initialize.
        /// </summary>
        public bool Initialized { get; private set; }

        public event Action OnSuccess;
        public event Action<StorekitProduct> OnRestorePending;
        public event Action<StorekitFailureReason> OnFailure;

        /// <summary>
        /// Order ID of the latest successful purchase, cleared by a failure; the store manager
        /// sends it with its success event.
        /// </summary>
        public string LastTransactionID { get; private set; }

        public string LastErrorMessage { get; private set; }

        #region Implemented IStoreKitListener Members

        /// <summary>
        /// <see cref="Velvovik.Storekit.api.IStorekitListener"/>
        /// </summary>
        public void OnPurchaseSuccess(StorekitProduct product)
        {
            if (Initialized)
            {
                LastTransactionID = product.Receipt.orderId;
            }
        }

        /// <summary>
        /// <see cref="Velvovik.Storekit.api.IStorekitListener"/>
        /// </summary>
        public void OnPurchaseFail(StorekitProduct product, StorekitFailure failure)
        {
            if (Initialized)
            {
                LastTransactionID = string.Empty;
                LastErrorMessage = failure.DebugMessage;
                // LastErrorMessage keeps the store's debug text; OnFailure is raised only once the
                // loading popup is handled.
                HideLoadingPopup(() => Util.ActionUtil.Invoke(OnFailure, failure.Reason));
            }
        }

        /// <summary>
        /// <see cref="Velvovik.Storekit.api.IStorekitListener"/>
        /// </summary>
        public void OnConsumeSuccess(StorekitProduct product)
        {
            if (Initialized)
            {
                // A tracked receipt is reported through OnSuccess after the loading popup closes.
                // Any other consumed product goes at once to OnRestorePending with the product,
                // and the popup is left as it is.
                if (product.Receipt.shouldTrack)
                {
                    HideLoadingPopup(() => Util.ActionUtil.Invoke(OnSuccess));
                }
                else
                {
                    Util.ActionUtil.Invoke(OnRestorePending, product);
                }
            }
        }

        /// <summary>
        /// <see cref="Velvovik.Storekit.api.IStorekitListener"/>
        /// </summary>
        public void OnConsumeFail(StorekitProduct product, StorekitFailure failure)
        {
            //Unused
        }

        /// <summary>
        /// <see cref="Velvovik.Storekit.api.IStorekitListener"/>
        /// </summary>
        public void OnPurchasesRestoreSuccess()
        {
            //Unused, no non-consumable managed IAP in this game
        }

        /// <summary>
        /// <see cref="Velvovik.Storekit.api.IStorekitListener"/>
        /// </summary>
        public void OnPurchasesRestoreFail(StorekitFailure failure)
        {
            //Unused, no non-consumable managed IAP in this game
        }

        /// <summary>
        /// <see cref="Velvovik.Storekit.api.IStorekitListener"/>
        /// </summary>
        public void OnPurchaseInitiatedFromStore(StorekitProduct product)
        {
            //Unused, no Apple App Store so no promoted IAP in this game
        }

        /// <summary>
        /// <see cref="Velvovik.Storekit.api.IStorekitListener"/>
        /// </summary>
        public void OnSubscriptionChecked(StorekitProduct product, bool active)
        {
            //Unused, no subscription managed IAP in this game
        }

        /// <summary>
        /// <see cref="Velvovik.Storekit.api.IStorekitListener"/>
        /// </summary>
        public void OnInitializeSuccess()
        {
            // The product list is stored before Initialized is set, so code that sees Initialized
            // can rely on the list.
            products = provider.GetAllProducts();
            Initialized = true;
            GlobalState.EventService.Dispatch(new StorekitInitailizedEvent());
        }

        /// <summary>
        /// <see cref="Velvovik.Storekit.api.IStorekitListener"/>
        /// </summary>
        public void OnInitializeFail(StorekitFailure failure)
        {
            // The error popup appears only in non-debug builds for players past level 1.
            // Initialized stays false either way, so later purchases fail at once.
            if (!UnityEngine.Debug.isDebugBuild && GlobalState.User.maxLevel > 1L)
            {
                StoreHelper.ShowGenericPopup("Error", "There was an error initializing in-app purchasing");
            }
        }
        #endregion

        public void Purchase(string sku)
        {
            if (provider != null && Initialized)
            {
                StoreHelper.ShowLoadingPopup();
                // The purchase request goes out one second after the loading popup is shown.
                FrameUtil.AfterDelay(1f, () => provider.PurchaseProduct(sku));
            }
            else
            {
                // Without a ready provider the purchase fails at once with Unknown. The store
                // manager turns this into a failure popup and moves on to the next queued request.
                ActionUtil.Invoke(OnFailure, StorekitFailureReason.Unknown);
            }
        }

        public bool CheckSKU(string sku)
        {
            return products != null && Initialized && products.Any(product => product.ProductId == sku);
        }

        public string LocalizedPriceStringForSKU(string sku)
        {
            string result = string.Empty;
            if (products != null && Initialized)
            {
                var product = products.FirstOrDefault(p => p.ProductId == sku);
                if (product != null)
                {
                    result = product.Price;
                }
            }
            return result;
        }

        /// <summary>
        /// If the current popup is the generic loading popup, the callback is queued to run five
        /// frames after it closes, and the close-action list is created if it is null. Otherwise
        /// the callback runs at once.
        /// </summary>
        private void HideLoadingPopup(Action callback)
        {
            Popup popup = GlobalState.PopupService.CurrentPopup;
            if (popup != null && popup.Config.Type == PopupType.GenericLoading)
            {
                popup.Config.closeActions = popup.Config.closeActions ?? new List<Action>();
                popup.Config.closeActions.Add(() => FrameUtil.AfterFrames(5, callback));
                popup.CloseIgnoringBlockade();
            }
            else
            {
                ActionUtil.Invoke(callback);
            }
        }

        /// <summary>
        /// Runs once, because the handler removes itself first. SKUs listed in more than one store
        /// entry are added only once, since a duplicate dictionary key would throw.
        /// </summary>
        private void OnGSInitialized(GSInitializedEvent gameEvent)
        {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);
            Dictionary<string, int> skus = new Dictionary<string, int>();
            foreach (var storeEntry in SingletonBehaviour<GlobalState>.Instance.Config.stores.entries)
            {
                foreach (var item in storeEntry.skus)
                {
                    if (!skus.ContainsKey(item.sku))
                    {
                        skus.Add(item.sku, 0);
                    }
                }
            }
            var detailsProvider = new StorekitProductDetailsProvider();
            provider = new JCStorekit(skus, this, detailsProvider, true, StorekitStore.Google, ANDROID_LICENSEKEY);
            provider.Initialize();
        }
    }
}
