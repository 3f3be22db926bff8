/*
 * Store popup that fills a scroll list with purchasable entries and reacts to purchase results.
 * Setup builds the list: an optional piggy bank entry first, then either the fixed SKUs of the
 * first store entry or, with V2 stores on, a short or expanded list. The V2 list is chosen by
 * payer status, filtered by the bundle rules and ended with an expand or contract button. Starting
 * a purchase blocks input and rotation, and a success or failure event lifts them; a success also
 * shows the coins popup, records bundle counts, rebuilds the list and plays the outro.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceOrientation;
using static GameConfig;
using gs;
using Questing;
using State;
using Store;
using UnityEngine;
using Util;
using Animation;
using Service;
using LiveEvents;
using Analytics.Events;

namespace UI.Popup
{
    public class StorePopup : Popup
    {
        private const string BUNDLE_LIMIT_KEY = "bundle_limit";

        protected const string RESET = "Reset";
        /// <summary>
        /// Resources subfolder for store entry prefabs; each item's prefab name is appended to it.
        /// </summary>
        private const string FOLDER = "StoreEntries/";

        [SerializeField] private Transform scrollingContent;
        [SerializeField] private GameObject storeEntryPrefab;
        [SerializeField] private CoinsPurchasedPopup coinsPurchasePopup;
        [SerializeField] private GameObject popupContainer;
        [SerializeField] private GameObject storeExpandButtonPrefab;
        [SerializeField] private GameObject storeContractButtonPrefab;
        [SerializeField] private CoinsUIController coinsHud;
        /// <summary>
        /// Kept so the rebuild after a purchase shows the list in the state the user left it,
        /// expanded or short.
        /// </summary>
        private bool isExpanded = false;

        /// <summary>
        /// True when the store was opened from anything other than the default store; then the end
        /// of the coins animation closes the popup instead of resetting it.
        /// </summary>
        private bool fromPurchaseBoosterPopup = false;

        public override void Setup(PopupConfig genericConfig)
        {
            base.Setup(genericConfig);
            PopulateList();
        }

        /// <summary>
        /// True if any SKU in the payer or non-payer short list is available and is a bundle. Every
        /// short-list SKU must be a key in skus, because the indexer throws on a missing key.
        /// </summary>
        public static bool ShortListHasBundlesAvailables(Dictionary<string, StoreConfig.StoreItem> skus)
        {
            string[] shortList = (GlobalState.User.hasPaid > 0)
                    ? GlobalState.Instance.Config.storesV2.normalPayer
                    : GlobalState.Instance.Config.storesV2.normalNonPayer;

            foreach (var skuShort in shortList)
            {
                var skusItem = skus[skuShort];
                if (IsStoreItemAvailable(skusItem) && !skusItem.notBundle)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An item with no bundle data is always available. Otherwise at least one data entry must
        /// pass every check: its date window is open, fewer purchases than its limit, its
        /// lastSpendValue is not above the user's, and days since install fall within min and max
        /// inclusive. Example: min 3, max 7 and an install 5 days ago passes, while 8 days fails.
        /// </summary>
        public static bool IsStoreItemAvailable(StoreConfig.StoreItem storeItem)
        {
            bool isAvailable = false;
            var userStateService = GlobalState.User;
            if (storeItem.data.Length == 0)
            {
                isAvailable = true;
            }
            else
            {
                foreach (StoreConfig.BundleData bundleData in storeItem.data)
                {
                    var boughtAmount = userStateService.GetBundleItemPurchaseLimit(storeItem.bundleID,
                            bundleData.startDate.ToString(),
                            bundleData.endDate.ToString());
                    var installedDatetimeOffset = userStateService.installedDate;
                    var lastPurchasedDatetime = userStateService.lastSpendValue;
                    // Whole days since install, counted in 86400-second intervals.
                    var daysPassedSinceInstalled =
                            DateTimeUtil.GetNumberOfPassedIntervals(installedDatetimeOffset, 86400);

                    bool bIsBundleDateInRange =
                            DateTimeUtil.IsNowInRange(bundleData.startDate, bundleData.endDate);
                    // A start and end date of zero overrides the range test and counts as always
                    // in range.
                    if (bundleData.startDate == 0 && bundleData.endDate == 0)
                    {
                        bIsBundleDateInRange = true;
                    }

                    // No break, so later entries are still checked, but any single pass makes the
                    // item available.
                    if (bIsBundleDateInRange &&
                            boughtAmount < bundleData.limit &&
                            bundleData.lastSpendValue <= lastPurchasedDatetime &&
                            bundleData.minPurchaseDays <= daysPassedSinceInstalled &&
                            bundleData.maxPurchaseDays >= daysPassedSinceInstalled)
                    {
                        isAvailable = true;
                    }
                }
            }

            return isAvailable;
        }

        /// <summary>
        /// Adds the piggy bank entry at the top only while a bank live event exists with time left.
        /// The SKU comes from the user's current bank threshold, and the prefab comes from the
        /// store item found for it.
        /// </summary>
        void CreatePiggyBank()
        {
            LiveEvent bankEvent = GlobalState.LiveEventService.GetEventByType(QuestType.Bank);
            if (bankEvent != null && bankEvent.TimeRemaining > 0)
            {
                PiggyBankThreshold threshold = GlobalState.User.bank.GetBankThreshold();
                StoreConfig.StoreItem storeItem =
                        StoreHelper.FindStoreItem(GlobalState.Instance.Config.stores, threshold.sku);
                GameObject prefab = Resources.Load<GameObject>(FOLDER + storeItem.prefab);
                Instantiate(prefab, scrollingContent, false);
            }
        }

        /// <summary>
        /// Runs from Setup and from each LoadList; besides filling the list it sets
        /// fromPurchaseBoosterPopup and adds the purchase event handlers.
        /// </summary>
        private void PopulateList(bool expand = false)
        {
            CreatePiggyBank();

            // Only the first store entry is used: for its postfix and, outside V2, for its SKU
            // list.
            GameConfig.StoreConfig.StoreEntry entryRange = GlobalState.Instance.Config.stores.entries[0];

            var store = GlobalState.Store;
            var postfix = entryRange.entryPostfix;
            bool showFullList = GlobalState.Instance.Config.stores.EnableV2;
            isExpanded = expand;

            if (showFullList)
            {
                var skus = GlobalState.Instance.Config.stores.GetSkusDictionary();
                CreateExpandedList(expand, store, postfix, skus);
            }
            else
            {
                foreach (StoreConfig.StoreItem storeItem in entryRange.skus)
                {
                    AddItemToScrollList(store, postfix, storeItem, storeEntryPrefab);
                }
            }

            fromPurchaseBoosterPopup = (genericConfig.Origin != PopupType.DefaultStore);

            var eventService = GlobalState.EventService;
            eventService.AddEventHandler<PurchaseSuccessEvent>(PurchaseSuccess);
            eventService.AddEventHandler<PurchaseFailureEvent>(PurchaseFinished);
        }

        private void CreateExpandedList(bool expand, StoreService store, string postfix,
                Dictionary<string, StoreConfig.StoreItem> skus)
        {
            var assetService = GlobalState.AssetService;
            string[] shortList;
            GameObject btnPrefab;
            bool showBtn = ShortListHasBundlesAvailables(skus);
            // The expanded list is used when it is asked for or when the short list has no
            // available bundle. With no available bundle the button is not shown at all, so the
            // expanded list is then the only view.
            if (expand || !showBtn)
            {
                shortList = (GlobalState.User.hasPaid > 0)
                        ? GlobalState.Instance.Config.storesV2.expandedPayer
                        : GlobalState.Instance.Config.storesV2.expandedNonPayer;
                btnPrefab = storeContractButtonPrefab;
            }
            else
            {
                shortList = (GlobalState.User.hasPaid > 0)
                        ? GlobalState.Instance.Config.storesV2.normalPayer
                        : GlobalState.Instance.Config.storesV2.normalNonPayer;
                btnPrefab = storeExpandButtonPrefab;
            }

            // Unavailable items are skipped, and each shown item loads its own prefab rather than
            // storeEntryPrefab.
            foreach (var skuShort in shortList)
            {
                var skusItem = skus[skuShort];
                if (IsStoreItemAvailable(skusItem))
                {
                    GameObject prefab = Resources.Load<GameObject>(FOLDER + skusItem.prefab);
                    AddItemToScrollList(store, postfix, skusItem, prefab);
                }
            }

            if (showBtn)
            {
                GameObject btnHolder = Instantiate(btnPrefab, scrollingContent, false);
                StoreExpandButton expandButton = btnHolder.GetComponent<StoreExpandButton>();
                // The button gets the current state and LoadList as its callback for rebuilding
                // the list.
                expandButton.Initialize(expand, LoadList);
            }
        }

        private void AddItemToScrollList(StoreService store, string postfix, StoreConfig.StoreItem storeItem,
                GameObject prefab)
        {
            GameObject storeEntryGameObject = Instantiate(prefab, scrollingContent, false);
            IStoreItemEntry storeEntry = storeEntryGameObject.GetComponent<IStoreItemEntry>();

            // Entries get DisableWhileWaiting and SendSKUClickAnalytics as callbacks.
            storeEntry.Initialize(storeItem, store, postfix, DisableWhileWaiting, SendSKUClickAnalytics);
        }

        private void LoadList(bool expand)
        {
            ClearList();
            PopulateList(expand);
        }

        /// <summary>
        /// Destroy runs later in the frame, so DetachChildren empties scrollingContent at once;
        /// otherwise PopulateList would add entries beside the old ones still present.
        /// </summary>
        private void ClearList()
        {
            foreach (Transform tr in scrollingContent)
            {
                Destroy(tr.gameObject);
            }

            scrollingContent.DetachChildren();
        }

        /// <summary>
        /// Adds this popup to the input blockade and stops device rotation; PurchaseFinished undoes
        /// both.
        /// </summary>
        private void DisableWhileWaiting()
        {
            GlobalState.Blockade.Add(this);

            var deviceRotationListener = GlobalState.Instance.GetComponent<DeviceRotationListener>();
            if (deviceRotationListener != null)
            {
                deviceRotationListener.SetRotationActive(false);
            }
        }

        private void PurchaseSuccess(PurchaseSuccessEvent theEvent)
        {
            GlobalState.EventService.Dispatch(new HeartsEvent());

            // Unlimited lives only count when the user can currently lose lives.
            bool bUnlimitedLivesAcquired = false;
            var bundledItemsArray = theEvent.storeItem.bundledItems;

            if (GlobalState.User.purchasables.hearts.CanLoseLives)
            {
                bUnlimitedLivesAcquired = bundledItemsArray.Any(x => x.itemID == "unlimited_lives");
            }

            // With no coins and no bundled items there is nothing to show, so only the coins HUD
            // is moved to its final value.
            if (theEvent.storeItem.coins == 0 && bundledItemsArray.Length == 0)
            {
                if (coinsHud != null)
                {
                    coinsHud.SetCoinsValueToEndState();
                }

                return;
            }

            coinsPurchasePopup.Show(theEvent.storeItem.coins, bundledItemsArray);
            popupContainer.SetActive(false);

            bool outOfMoves =
                    (genericConfig.Origin == PopupType.OutOfMoves) || (genericConfig.Origin == PopupType.OutOfMovesV2);
            // Gaining unlimited lives clears the follow-up popup, unless the store was opened from
            // either out-of-moves popup.
            if (bUnlimitedLivesAcquired && !outOfMoves)
            {
                NextPopup = null;
            }

            // Only items with bundle data record purchase counts, and this must run before
            // LoadList so a bundle that just reached its limit drops out of the rebuilt list.
            if (theEvent.storeItem.data.Length > 0)
            {
                UpdateBundlePurchaseLimit(theEvent.storeItem);
            }

            LoadList(isExpanded);

            GetComponent<Animator>().SetBool(START_OUTRO, true);
            // The blockade is lifted later, in OnAnimatorChangeState, once this popup's animator
            // reports a state change.
            GlobalState.EventService.AddEventHandler<AnimatorChangeStateEvent>(OnAnimatorChangeState);

            var deviceRotationListener = GlobalState.Instance.GetComponent<DeviceRotationListener>();
            if (deviceRotationListener != null)
            {
                deviceRotationListener.SetRotationActive(true);
            }
        }

        private void UpdateBundlePurchaseLimit(StoreConfig.StoreItem storeItem)
        {
            Service.UserStateService userStateService = GlobalState.User;

            foreach (var bundleData in storeItem.data)
            {
                // Only bundle windows open now are counted. The dates are passed as strings in the
                // same form as the availability check, so both use the same key.
                if (DateTimeUtil.IsNowInRange(bundleData.startDate, bundleData.endDate))
                {
                    userStateService.UpdateBundleItemPurchaseLimit(storeItem.bundleID,
                            bundleData.startDate.ToString(), bundleData.endDate.ToString());
                }
            }
        }

        private void OnAnimatorChangeState(AnimatorChangeStateEvent changeStateEvent)
        {
            // The event is global, so events from other objects are ignored; on the first match
            // the handler removes itself.
            if (changeStateEvent.gameObject == gameObject)
            {
                GlobalState.EventService.RemoveEventHandler<AnimatorChangeStateEvent>(OnAnimatorChangeState);

                popupContainer.SetActive(false);

                PurchaseFinished();
            }
        }

        /// <summary>
        /// Also the handler for purchase failure, so a failed purchase lifts the blockade and
        /// restores rotation without the outro.
        /// </summary>
        private void PurchaseFinished()
        {
            GlobalState.Blockade.Remove(this);

            var deviceRotationListener = GlobalState.Instance.GetComponent<DeviceRotationListener>();
            if (deviceRotationListener != null)
            {
                deviceRotationListener.SetRotationActive(true);
            }
        }

        private void OnDestroy()
        {
            EventService eventService = GlobalState.EventService;
            eventService.RemoveEventHandler<PurchaseSuccessEvent>(PurchaseSuccess);
            eventService.RemoveEventHandler<PurchaseFailureEvent>(PurchaseFinished);
        }

        /// <summary>
        /// The tier is the SKU's index in the full store array: the third item gives "tier2", and
        /// an unknown SKU gives "tier-1" because FindIndex returns -1.
        /// </summary>
        private void SendSKUClickAnalytics(string sku)
        {
            GameConfig.StoreConfig.StoreItem[] storeItemsArray = GlobalState.Instance.Config.stores.GetStoreArray();

            int foundIndex = Array.FindIndex(storeItemsArray, (x) => x.sku == sku);

            GlobalState.EventService.Dispatch(
                    new AppPopupClickedEvent(name, ("tier" + foundIndex), taskID, sku));
        }

        /// <summary>
        /// A store opened from elsewhere closes directly, skipping the animator; the default store
        /// fires the Reset trigger instead.
        /// </summary>
        public void OnCoinsReceivedAnimationFinished()
        {
            if (fromPurchaseBoosterPopup)
            {
                CloseIgnoringAnimator();
            }
            else
            {
                GetComponent<Animator>().SetTrigger(RESET);
            }
        }
    }
}
