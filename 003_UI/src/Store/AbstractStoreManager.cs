/*
 * Runs purchases one at a time through a payment processor and awards what was bought. BuySKU
 * queues a request and starts it only when the queue was empty. The processor's success event
 * awards the request at the head of the queue, while its restore event awards a product with no
 * request. Awarding adds coins, updates spend totals, dispatches the success event, grants bundled
 * items, then dequeues the finished request and starts the next one. Failures are routed to
 * OnPurchaseFailure.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using State;
using Velvovik.Storekit.api;
using Store.Payment;
using Util;
using gs.log;
using gs.data;
using BundledItem = GameConfig.StoreConfig.BundledItem;
using Random = System.Random;

namespace Store {
    public abstract partial class AbstractStoreManager {
        private const string PURCHASE_SUCCESS = "OnPurchaseSuccess: Product: {0}";
        private const string PURCHASE_FAILED = "OnPurchaseFailed: Product: '{0}', PurchaseFailureReason: {1}";

        private const string CANCELED_TITLE = "Action Canceled";
        private const string FAILED_TITLE = "Purchase Failed";

        private const string CANCELED_TEXT = "Your account has not been charged.";
        private const string FAILED_TEXT = "Unable to make purchase.";

        private gs.log.Logger logger;

        /// <summary>
        /// The head of the queue is the purchase in progress; it stays queued until
        /// CompletePurchase removes it.
        /// </summary>
        private readonly Queue<PurchaseRequest> requests = new Queue<PurchaseRequest>();

        protected AbstractStoreManager(IPaymentProcessor processor) {
            Processor = processor;
            logger = GlobalState.GetLogger(GetType());

            Processor.OnSuccess += OnConsumeSuccess;
            Processor.OnRestorePending += OnRestorePending;
            Processor.OnFailure += OnPurchaseFailure;
        }

        protected IPaymentProcessor Processor { get; private set; }

        private PurchaseRequest CurrentRequest { get { return requests.Count > 0 ? requests.Peek() : null; } }

        #region Public API

        public void BuySKU(string sku) {
            BuySKU(sku, null);
        }

        public void BuySKU(string sku, List<BundledItem> bundledItems) {
            requests.Enqueue(new PurchaseRequest { SKU = sku, BundledItems = bundledItems });

            // A count above one means a purchase is already in progress; this one starts when the
            // earlier ones complete.
            if (requests.Count == 1) {
                StartNextRequest();
            }
        }

        public string LocalizedPriceStringForSKU(string sku) {
            return Processor.LocalizedPriceStringForSKU(sku);
        }

        #endregion

        #region Private Methods

        private void StartNextRequest() {
            Processor.Purchase(CurrentRequest.SKU);
        }

        private void OnConsumeSuccess() {
            AwardPurchase(null, CurrentRequest);
        }

        private void OnRestorePending(StorekitProduct product) {
            AwardPurchase(product, null);
        }

        private void AwardPurchase(StorekitProduct product, PurchaseRequest request) {
            // Restored products supply their own ID because no queued request belongs to them.
            var sku = request == null ? product.ProductId : request.SKU;

            var item = StoreHelper.FindStoreItem(SingletonBehaviour<GlobalState>.Instance.Config.stores, sku);

            logger.Info(string.Format(PURCHASE_SUCCESS, item.sku));

            var user = GlobalState.User;

            user.purchasables.coins.quantity += item.coins;
            user.hasPaid = DateTimeUtil.GetUnixTime();
            user.totalPurchases += 1;

            // Strips everything but digits, commas and dots, then parses with the invariant
            // culture: "$4.99" becomes "4.99" and parses to 4.99, while "1,299.00" parses to 1299
            // because the comma is read as a thousands separator.
            var costText = Regex.Replace(item.costText, "[^0-9,\\.]", string.Empty);
            var value = float.Parse(costText, System.Globalization.CultureInfo.InvariantCulture);
            user.lastSpendValue = value;
            user.totalGrossRevenue += value;

            GlobalState.EventService.Dispatch(new PurchaseSuccessEvent(item, Processor.LastTransactionID));

            // A request's own bundle list overrides the configured one; restored products and
            // requests without a list get the store item's configured bundled items.
            if (request != null) {
                if (request.BundledItems != null) {
                    AwardBundledItems(request.BundledItems, sku);
                } else {
                    AwardBundledItems(item.bundledItems, sku);
                }
            } else {
                AwardBundledItems(item.bundledItems, sku);
            }

            CompletePurchase();
        }

        /// <summary>
        /// Null means nothing to grant; each item is applied through a reward created from its ID
        /// and reported as a bonus tagged with the SKU.
        /// </summary>
        private void AwardBundledItems(IEnumerable<GameConfig.StoreConfig.BundledItem> items, string sku) {
            if (items != null) {
                var rewardService = GlobalState.RewardService;
                var events = GlobalState.EventService;

                foreach(var item in items) {
                    rewardService.Create(item.itemID).Apply(item.quantity);
                    events.Dispatch(new global::Analytics.Events.BonusReceivedEvent(item.itemID, item.quantity, sku, null));
                }
            }
        }

        private void CompletePurchase() {
            // Removes only the finished head request; the next one must be started here because
            // BuySKU starts a request only when it is the sole entry.
            if (requests.Count > 0) {
                requests.Dequeue();

                if (requests.Count > 0) {
                    StartNextRequest();
                }
            }
        }
        #endregion

        #region Private Inner Classes

        private class PurchaseRequest {
            public string SKU {
                get; set;
            }

            /// <summary>
            /// Null means the store item's configured bundled items are used.
            /// </summary>
            public IEnumerable<BundledItem> BundledItems {
                get; set;
            }
        }

        #endregion
    }
}
