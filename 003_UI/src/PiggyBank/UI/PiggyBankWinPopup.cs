/*
 * Popup shown after a win that animates the piggy bank filling. Setup runs the base setup, then
 * reads the threshold and the Bank event, and SetText derives the flags, sets the description and
 * price, and counts the coin label up from PreviousProgress to Progress, starting after one
 * second. Start hides the close button and, half a second later, plays the fill or bounce-off
 * animation. After animationFreezeTime more, it either reveals the buy, hammer and close buttons
 * or closes the popup when buying is not yet possible. The purchase flow grants coins equal to the
 * progress, completes the event, resets the bank and closes timeToClosePopup seconds after the
 * coins arrive.
 */
using System.Collections;
using System.Collections.Generic;
using static GameConfig;
using LiveEvents;
using Localization;
using Questing;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace PiggyBank.UI
{
    public class PiggyBankWinPopup : Popup
    {
        [SerializeField] private Text coinsText;
        [SerializeField] private Text priceText;
        [SerializeField] private LocalizedText mainText;
        [SerializeField] private GameObject buyButton;
        [SerializeField] private GameObject disabledbuyButton;
        [SerializeField] private GameObject hammer;
        [SerializeField] private GameObject piggyContainer;
        [SerializeField] private GameObject closeButton;
        [SerializeField] private CoinsPurchasedPopup coinsPopup;
        [SerializeField] private Image[] coinsHudRenderers;
        [SerializeField] private Text coinsTextRenderer;
        [SerializeField] private float animationFreezeTime = 2f;
        [SerializeField] private float timeToClosePopup = 4f;

        [Header("Store events")] 
        [SerializeField] private UnityEngine.Events.UnityEvent OnPressBuy;
        [SerializeField] private UnityEngine.Events.UnityEvent OnSuccess;
        [SerializeField] private UnityEngine.Events.UnityEvent OnFail;

        private PiggyBankThreshold piggyBankThreshold;
        private Animator piggyAnimator;
        private LiveEvent currentEvent;
        private bool isLastChance, isPiggyBankFull, isBuyActive, isBuying, isInitialized;
        /// <summary>
        /// Coin value currently shown on the label while it counts up toward Progress.
        /// </summary>
        private int auxCoinsAmount;
        
        public override void Setup(PopupConfig config)
        {
            base.Setup(config);
            piggyBankThreshold = GlobalState.User.bank.GetBankThreshold();
            currentEvent = GlobalState.LiveEventService.GetEventByType(QuestType.Bank);
            SetText();
        }

        private void OnEnable()
        {
            if (!isInitialized)
                return;
            
            SetupPopupVariations();
        }

        private void OnDestroy()
        {
            RemoveStoreListener();
        }

        private void Start()
        {
            piggyAnimator = piggyContainer.GetComponentInChildren<Animator>();
            closeButton.SetActive(false);
            // isPiggyBankFull was set by SetText during Setup, so this relies on Setup running
            // before Start.
            if (isPiggyBankFull)
            {
                piggyAnimator.SetTrigger("PiggyFull");
            }
            // The fill animation waits half a second after the popup starts.
            FrameUtil.AfterDelay(0.5f, SetupPopupVariations);
        }

        private void SetText()
        {
            isBuyActive = (currentEvent.Progress >= piggyBankThreshold.minCoins);
            isLastChance = currentEvent.TimeRemaining <= 0;
            isPiggyBankFull = currentEvent.Progress >= piggyBankThreshold.maxCoins;

            if (isBuyActive)
            {
                mainText.gameObject.SetActive(true);
                // The empty string is always replaced by one of the three keys below.
                var descriptioKey = string.Empty;
                if (isLastChance)
                {
                    descriptioKey = "event_piggy_bank_popup_last_chance_description";
                }
                else if (isPiggyBankFull)
                {
                    descriptioKey = "event_piggy_bank_popup_full_description";
                }
                else
                {
                    descriptioKey = "event_piggy_bank_popup_idle_description";
                }

                // As in the event popup, this text is formatted with minCoins.
                mainText.SetLocalizedText(descriptioKey, piggyBankThreshold.minCoins);
            }
            else
            {
                mainText.gameObject.SetActive(false);
            }
            
            // Counting starts from the value before this round's gain.
            auxCoinsAmount = currentEvent.PreviousProgress;
            coinsText.text = auxCoinsAmount.ToString();
            priceText.text = GlobalState.Store.LocalizedPriceStringForSKU(piggyBankThreshold.sku);

            // The count-up starts one second after setup.
            FrameUtil.AfterDelay(1, () =>
            {
                StartCoroutine(AnimateCoinsAmount());
            });
        }

        IEnumerator AnimateCoinsAmount()
        {
            // Example: PreviousProgress 40 and Progress 45 gives five steps of 0.1 seconds, about
            // half a second. If PreviousProgress is not below Progress, the loop does not run.
            while (auxCoinsAmount < currentEvent.Progress)
            {
                auxCoinsAmount++;
                coinsText.text = auxCoinsAmount.ToString();
                yield return new WaitForSeconds(0.1f);
            }

            yield return null;
        }

        void DelayedActions()
        {
            // Without enough coins to buy, the popup closes itself once the animation has played.
            if (isBuyActive)
            {
                buyButton.SetActive(true);
                hammer.SetActive(true);
                disabledbuyButton.SetActive(false);
                closeButton.SetActive(true);
            }
            else
            {
                Close();
            }
        }
        
        private void SetupPopupVariations()
        {
            if (isPiggyBankFull)
            {
                // A full bank plays coins bouncing off instead of filling.
                piggyAnimator.SetTrigger("PiggyCoinsBounceOff");
            }
            else
            {
                piggyAnimator.SetTrigger("PiggyCoinFill");
            }
            // DelayedActions runs animationFreezeTime (2 by default) after the trigger, about 2.5
            // seconds after Start.
            FrameUtil.AfterDelay(animationFreezeTime, DelayedActions);
        }

        public void OnBuy()
        {
            // Guards against double taps while a purchase is pending.
            if (isBuying)
                return;

            isBuying = true;
            OnPressBuy.Invoke();
            GlobalState.EventService.AddEventHandler<Store.PurchaseFailureEvent>(OnBuyFailed);
            GlobalState.EventService.AddEventHandler<Store.PurchaseSuccessEvent>(OnBuySuccess);
            GlobalState.Store.BuySKU(piggyBankThreshold.sku);
        }

        private void OnBuySuccess()
        {
            RemoveStoreListener();

            // Coins equal to Progress are granted before CompleteEvent and ResetData run below.
            GlobalState.RewardService.Create("coins").Apply(currentEvent.Progress);
            
            OnSuccess.Invoke();

            foreach (var comp in coinsHudRenderers)
            {
                comp.enabled = true;
            }

            coinsTextRenderer.enabled = true;

            coinsPopup.Show(currentEvent.Progress);

            // When the coins arrive, the popup closes timeToClosePopup seconds later (4 by
            // default).
            GlobalState.EventService.AddEventHandler<ReceiveCoinsEvent>(OnCoinsReceive);
            GlobalState.User.bankOffersPurchases += 1;
            
            currentEvent.CompleteEvent();
            GlobalState.User.bank.ResetData();
        }
        
        private void OnCoinsReceive()
        {
            GlobalState.EventService.RemoveEventHandler<ReceiveCoinsEvent>(OnCoinsReceive);
            FrameUtil.AfterDelay(timeToClosePopup, Close);
        }
        
        private void OnBuyFailed()
        {
            isBuying = false;
            // The close button is shown again so the player can leave after a failed purchase.
            closeButton.SetActive(true);
            OnFail.Invoke();
            RemoveStoreListener();
        }

        private void RemoveStoreListener()
        {
            GlobalState.EventService.RemoveEventHandler<Store.PurchaseFailureEvent>(OnBuyFailed);
            GlobalState.EventService.RemoveEventHandler<Store.PurchaseSuccessEvent>(OnBuySuccess);
        }
    }
}
