/*
 * Runs store purchases one at a time through a payment processor and grants what each one buys.
 * BuySKU queues a request and starts it only if nothing is in flight. The processor's success,
 * restore and failure events then act on the head of the queue, and CompletePurchase removes that
 * head and starts the next request. An award looks up the configured store item, adds its coins,
 * updates spend statistics, dispatches a success event and applies bundled items.
 */
using gs.data;
using Velvovik.Storekit.api.models;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using gs.log;
using static GameConfig;
using Store.Payment;
using Util;

namespace Store
{
    public abstract partial class AbstractStoreManager
    {
        /// <summary>
        /// One queued purchase; a non-null BundledItems replaces the store item's configured bundle
        /// when the purchase is awarded.
        /// </summary>
        private class PurchaseRequest
        {
            public string SKU { get; set; }
            public IEnumerable<GameConfig.StoreConfig.BundledItem> BundledItems { get; set; }
        }

        private const string PURCHASE_SUCCESS   = "OnPurchaseSuccess: Product: {0}";
        private const string PURCHASE_FAILED    = "OnPurchaseFailed: Product: '{0}', PurchaseFailureReason: {1}";
        private const string CANCELED_TITLE     = "Action Canceled";
        private const string FAILED_TITLE       = "Purchase Failed";
        private const string CANCELED_TEXT      = "Your account has not been charged.";
        private const string FAILED_TEXT        = "Unable to make purchase.";

        protected Payment.IPaymentProcessor Processor { get; private set; }

        private Logger logger;
        /// <summary>
        /// The head is the purchase the processor is working on; later entries wait their turn.
        /// </summary>
        private readonly Queue<PurchaseRequest> requests = new Queue<PurchaseRequest>();

        protected AbstractStoreManager(IPaymentProcessor processor)
        {
            Processor = processor;
            logger = GlobalState.GetLogger(GetType());

            Processor.OnSuccess += OnConsumeSuccess;
            Processor.OnRestorePending += OnRestorePending;
            Processor.OnFailure += OnPurchaseFailure;
        }

        private PurchaseRequest CurrentRequest
        {
            get { return requests.Count > 0 ? requests.Peek() : null; }
        }

        public void BuySKU(string sku)
        {
            BuySKU(sku, null);
        }

        public void BuySKU(string sku, List<GameConfig.StoreConfig.BundledItem> bundledItems)
        {
            requests.Enqueue(new PurchaseRequest { SKU = sku, BundledItems = bundledItems });
            // A count of 1 means the queue was empty before this call. For example, buying A then
            // B starts A at once, and B starts only after A succeeds or fails.
            if (requests.Count == 1) StartNextRequest();
        }

        public string LocalizedPriceStringForSKU(string sku)
        {
            return Processor.LocalizedPriceStringForSKU(sku);
        }

        private void StartNextRequest()
        {
            Processor.Purchase(CurrentRequest.SKU);
        }

        /// <summary>
        /// The success event carries no product, so the SKU comes from the head request.
        /// </summary>
        private void OnConsumeSuccess()
        {
            AwardPurchase(null, CurrentRequest);
        }

        /// <summary>
        /// The head request failed: the player is told (a cancel charges nothing), listeners hear
        /// the reason and the next request starts.
        /// </summary>
        private void OnPurchaseFailure(Velvovik.Storekit.api.StorekitFailureReason reason)
        {
            PurchaseRequest request = CurrentRequest;
            logger.Info(string.Format(PURCHASE_FAILED, request == null ? string.Empty : request.SKU, reason));
            if (reason == Velvovik.Storekit.api.StorekitFailureReason.UserCancelled)
            {
                StoreHelper.ShowGenericPopup(CANCELED_TITLE, CANCELED_TEXT);
            }
            else
            {
                StoreHelper.ShowGenericPopup(FAILED_TITLE, FAILED_TEXT);
            }
            GlobalState.EventService.Dispatch(new PurchaseFailureEvent(reason));
            CompletePurchase();
        }

        /// <summary>
        /// A restored purchase has no queued request, so the award uses the product's own ID.
        /// </summary>
        private void OnRestorePending(StorekitProduct product)
        {
            AwardPurchase(product, null);
        }

        private void AwardPurchase(StorekitProduct product, PurchaseRequest request)
        {
            //Pull the store item out of the Storekit product or our local request
            string sku = request == null ? product.ProductId : request.SKU;
            // Coins, price text and the default bundle all come from the configured item found for
            // this SKU.
            GameConfig.StoreConfig.StoreItem storeItem = StoreHelper.FindStoreItem(SingletonBehaviour<GlobalState>.Instance.Config.stores, sku);
            logger.Info(string.Format(PURCHASE_SUCCESS, storeItem.sku));

            Service.UserStateService stateService = GlobalState.User;
            stateService.purchasables.coins.quantity += storeItem.coins;
            // hasPaid holds the Unix time of the latest purchase.
            stateService.hasPaid = Util.DateTimeUtil.GetUnixTime();
            stateService.totalPurchases++;

            //We don't actually know currency type, so assume base is Dollars
            float price = float.Parse(Regex.Replace(storeItem.costText, "[^0-9,\\.]", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
            // Only digits, commas and dots are kept before parsing, and the dot is read as the
            // decimal point whatever the device's language. For example, "$4.99" becomes "4.99",
            // which gives 4.99.
            stateService.lastSpendValue = price;
            // lastSpendValue keeps only the latest price while totalGrossRevenue sums them. A kept
            // comma is read as a thousands separator, so "$1,299.00" adds 1299.
            stateService.totalGrossRevenue += price;

            //Request may be null here, so pass along actual transaction ID received
            GlobalState.EventService.Dispatch(new PurchaseSuccessEvent(storeItem, Processor.LastTransactionID));

            //If store item has bundled rewards, we need to award the items just as we do for coins
            if (request != null)
            {
                // A bundle given in the request overrides the configured one; restored purchases,
                // having no request, always get the configured bundle.
                if (request.BundledItems != null)
                {
                    AwardBundledItems(request.BundledItems, sku);
                }
                else
                {
                    AwardBundledItems(storeItem.bundledItems, sku);
                }
            }
            else
            {
                AwardBundledItems(storeItem.bundledItems, sku);
            }

            // Both paths end by removing the head request and starting any waiting one.
            CompletePurchase();
        }

        /// <summary>
        /// A null list awards nothing; each item is created by its ID, applied with its quantity
        /// and reported to analytics with the buying SKU.
        /// </summary>
        private void AwardBundledItems(IEnumerable<GameConfig.StoreConfig.BundledItem> items, string sku)
        {
            if (items != null)
            {
                Service.RewardService rewardService = GlobalState.RewardService;
                Service.EventService eventService = GlobalState.EventService;
                foreach (var item in items)
                {
                    rewardService.Create(item.itemID).Apply(item.quantity);
                    eventService.Dispatch(new global::Analytics.Events.BonusReceivedEvent(item.itemID, item.quantity, sku));
                }
            }
        }

        /// <summary>
        /// Does nothing on an empty queue; otherwise drops the finished head and starts the next
        /// request if one remains.
        /// </summary>
        private void CompletePurchase()
        {
            if (requests.Count > 0)
            {
                requests.Dequeue();
                if (requests.Count > 0)
                    StartNextRequest();
            }
        }
    }
}
