/*
 * Popup for the piggy bank event that shows the saved coins and the SKU price, and enables buying
 * once progress reaches minCoins. Setup keeps or looks up the Bank event, subscribes to completion
 * and end-goal animation events, then hands off to the base popup. SetupText derives the
 * last-chance, full and buy-active flags and the description, and it runs again on every
 * EndGoalAnimationEvent. SetupPopupVariations turns those flags into animator triggers in Start
 * and when the popup is re-enabled. A purchase goes through the store. On success, coins equal to
 * the progress are granted, the event completes, the bank resets, and the popup closes closeDelay
 * seconds after the coins arrive. On failure, the player can try again.
 */
using System;
using static GameConfig;
using LiveEvents;
using LiveEvents.Events;
using LiveEvents.UI;
using Localization;
using Questing;
using Store;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Image = UnityEngine.UI.Image;

namespace PiggyBank.UI
{
    public sealed class PiggyBankEventPopup : LiveEventPopup
    {
        [SerializeField] private Text coinsText;
        [SerializeField] private GameObject buyButton;
        [SerializeField] private GameObject disabledbuyButton;
        [SerializeField] private LocalizedText priceText;
        [SerializeField] private GameObject piggyContainer;
        [SerializeField] private CoinsPurchasedPopup coinsPopup;
        [SerializeField] private Image[] coinsHudRenderers;
        [SerializeField] private Text coinsTextRenderer;
        [SerializeField] private float closeDelay = 2f;

        [Header("Store events")] 
        [SerializeField] private UnityEngine.Events.UnityEvent OnPressBuy;
        [SerializeField] private UnityEngine.Events.UnityEvent OnSuccess;
        [SerializeField] private UnityEngine.Events.UnityEvent OnFail;

        private PiggyBankThreshold piggyBankThreshold;
        private Animator piggyAnimator;
        private bool isLastChance, isPiggyBankFull, isBuyActive, isBuying, isInitialized;

        public override void Setup(PopupConfig config)
        {
            piggyBankThreshold = GlobalState.User.bank.GetBankThreshold();
            // A currentEvent that is already set is kept; only a null one is replaced by the Bank
            // event.
            currentEvent = currentEvent ?? GlobalState.LiveEventService.GetEventByType(QuestType.Bank);
            GlobalState.EventService.AddEventHandler<LiveEventCompleteEvent>(OnLiveEventComplete);
            GlobalState.EventService.AddEventHandler<EndGoalAnimationEvent>(UpdatePopup);
            base.Setup(config);    
        }

        private void OnEnable()
        {
            // Before Start has run, piggyAnimator is not yet fetched, so a re-enable is ignored.
            // It is also ignored during a purchase so the animation state is not reset under the
            // store flow.
            if (!isInitialized || isBuying)
                return;
            
            SetupPopupVariations();
        }

        private void Start()
        {
            piggyAnimator = piggyContainer.GetComponentInChildren<Animator>();
            SetupPopupVariations();
        }

        private void SetupPopupVariations()
        {
            isInitialized = true;
            // IsFirstShow is cleared on the event itself, so the puff animation plays once per
            // event, not once per popup.
            if (currentEvent.IsFirstShow)
            {
                currentEvent.IsFirstShow = false;
                piggyAnimator.SetTrigger("PiggyPuff");
            }
            
            // The triggers are chosen in priority order: last chance (full or idle), then full,
            // then buy active, then inactive.
            if (isLastChance)
            {
                if (isPiggyBankFull)
                {
                    piggyAnimator.SetTrigger("PiggyLastChanceFull");
                }
                else
                {
                    piggyAnimator.SetTrigger("PiggyLastChanceIdle");
                }
            }
            else if (isPiggyBankFull)
            {
                piggyAnimator.SetTrigger("PiggyFull");
            }
            else if (isBuyActive)
            {
                piggyAnimator.SetTrigger("PiggyIdle");
            }
            else
            {
                piggyAnimator.SetTrigger("PiggyInactive");
            }
        }

        protected override void SetupText()
        {
            // Example: with minCoins 100, maxCoins 300, Progress 150 and time left, the popup is
            // not last chance and not full but buy active, which gives the idle description and an
            // enabled buy button.
            isLastChance = currentEvent.TimeRemaining <= 0;
            isPiggyBankFull = currentEvent.Progress >= piggyBankThreshold.maxCoins;
            // Full is ORed in so a full bank enables buying even if maxCoins were set below
            // minCoins.
            isBuyActive = isPiggyBankFull || (currentEvent.Progress >= piggyBankThreshold.minCoins);
            // Nothing here switches the buy button off again, so once enabled it stays enabled
            // when SetupText reruns.
            if (isBuyActive)
            {
                buyButton.SetActive(true);
                disabledbuyButton.SetActive(false);
            }

            if (isPiggyBankFull)
            {
                progressBarAnchor.SetActive(false);
            }

            // The sleeping text is used whenever buying is inactive, even when time has run out.
            var descriptionKey = "event_piggy_bank_popup_sleeping_description";
            if (isBuyActive)
            {
                if (isLastChance)
                {
                    // In last chance the progress bar is hidden even when the bank is not full.
                    progressBarAnchor.SetActive(false);
                    descriptionKey = "event_piggy_bank_popup_last_chance_description";
                }
                else if (isPiggyBankFull)
                {
                    descriptionKey = "event_piggy_bank_popup_full_description";
                }
                else
                {
                    descriptionKey = "event_piggy_bank_popup_idle_description";
                }
            }
            
            // The description is formatted with minCoins, as the win popup passes.
            mainText.SetLocalizedText(descriptionKey, piggyBankThreshold.minCoins);
            coinsText.text = currentEvent.Progress.ToString();
            priceText.text = GlobalState.Store.LocalizedPriceStringForSKU(piggyBankThreshold.sku);
        }

        protected override void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<EndGoalAnimationEvent>(UpdatePopup);
            GlobalState.EventService.RemoveEventHandler<LiveEventCompleteEvent>(OnLiveEventComplete);
            // This also drops the store and ReceiveCoinsEvent handlers if a purchase was still
            // pending.
            RemoveStoreListener();
            base.OnDestroy();
        }
        
        private void OnLiveEventComplete(LiveEventCompleteEvent gameEvent)
        {
            // Only completion of this popup's own schedule closes it. Its handlers are removed
            // first so a repeated event does nothing.
            if (gameEvent.eventKey == currentEvent.ScheduleData.EventKey)
            {
                GlobalState.EventService.RemoveEventHandler<EndGoalAnimationEvent>(UpdatePopup);
                GlobalState.EventService.RemoveEventHandler<LiveEventCompleteEvent>(OnLiveEventComplete);
                CloseIgnoringAnimator();    
            }
        }
        
        private void UpdatePopup()
        {
            SetupText();
        }
        
        public void OnInfo()
        {
            // The info popup goes to the front of the queue, then this popup closes so the info
            // popup can show.
            GlobalState.PopupService.EnqueueInFront(new GenericPopupConfig { Type = PopupType.PiggyBankInfoPopup });
            Close();
        }

        public void OnBuy()
        {
            // Guards against double taps while a purchase is pending.
            if (isBuying)
                return;
            
            isBuying = true;
            OnPressBuy.Invoke();
            // The result handlers are added before BuySKU so a result the store reports
            // immediately is still caught.
            GlobalState.EventService.AddEventHandler<PurchaseFailureEvent>(OnBuyFailed);
            GlobalState.EventService.AddEventHandler<PurchaseSuccessEvent>(OnBuySuccess);

            GlobalState.Store.BuySKU(piggyBankThreshold.sku);
        }

        private void OnBuySuccess()
        {
            // These handlers are dropped first, so a LiveEventCompleteEvent for this event no
            // longer closes the popup through OnLiveEventComplete. Closing is left to
            // OnCoinsReceive.
            GlobalState.EventService.RemoveEventHandler<EndGoalAnimationEvent>(UpdatePopup);
            GlobalState.EventService.RemoveEventHandler<LiveEventCompleteEvent>(OnLiveEventComplete);
            
            RemoveStoreListener();

            // Progress is read here and below before CompleteEvent and ResetData run at the end of
            // the method.
            GlobalState.RewardService.Create("coins").Apply(currentEvent.Progress);
            
            OnSuccess.Invoke();

            // The coin HUD is enabled so the purchased coins can be shown arriving.
            foreach (var comp in coinsHudRenderers)
            {
                comp.enabled = true;
            }

            coinsTextRenderer.enabled = true;

            coinsPopup.Show(currentEvent.Progress);

            // When the coins arrive, the popup closes closeDelay seconds later (2 by default).
            GlobalState.EventService.AddEventHandler<ReceiveCoinsEvent>(OnCoinsReceive);
            GlobalState.User.bankOffersPurchases += 1;
            
            // The event completes before the bank data is reset, the same order the badge creator
            // uses.
            currentEvent.CompleteEvent();
            GlobalState.User.bank.ResetData();
        }

        private void OnCoinsReceive()
        {
            GlobalState.EventService.RemoveEventHandler<ReceiveCoinsEvent>(OnCoinsReceive);
            FrameUtil.AfterDelay(closeDelay, Close);
        }

        private void OnBuyFailed()
        {
            // Clearing the flag lets the player press buy again.
            isBuying = false;
            OnFail.Invoke();
            RemoveStoreListener();
        }

        private void RemoveStoreListener()
        {
            GlobalState.EventService.RemoveEventHandler<PurchaseFailureEvent>(OnBuyFailed);
            GlobalState.EventService.RemoveEventHandler<PurchaseSuccessEvent>(OnBuySuccess);
            // The ReceiveCoinsEvent handler is removed here as well, so OnDestroy clears it if the
            // popup closes before the coins arrive.
            GlobalState.EventService.RemoveEventHandler<ReceiveCoinsEvent>(OnCoinsReceive);
        }
    }
}
