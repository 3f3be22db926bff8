/*
 * Store entry for the piggy bank. Awake fetches the threshold and the Bank event and starts the
 * timer. Start then shows the coin count and price and plays the full or active animation.
 * Pressing buy does not purchase here; it closes the current popup and, 0.2 seconds later, queues
 * the piggy bank event popup in front, where the purchase happens.
 */
using static GameConfig;
using LiveEvents;
using LiveEvents.UI;
using Questing;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace PiggyBank.UI
{
    public class PiggyBankStoreEntry : MonoBehaviour
    {
        [SerializeField] private Text coinsText;
        [SerializeField] private Text priceText;
        [SerializeField] private Animator entryAnimator;
        [SerializeField] private LiveEventUITimer liveTimer;
        
        private const string STORE_ACTIVE = "PigCoinStoreActive";
        private const string STORE_FULL_ACTIVE = "PigCoinStoreFullActive";
        
        private PiggyBankThreshold piggyBankThreshold;
        private LiveEvent currentEvent;
        private bool isPiggyBankFull;
        private bool isBuyActive;
        private bool isBuying;

        public void OnBuy()
        {
            if (isBuying)
                return;
            
            // Once set, the flag is never cleared in this class, so later taps on this entry are
            // ignored.
            isBuying = true;
            var popup = GlobalState.PopupService.CurrentPopup;
            if (popup != null)
            {
                popup.Close();
            }
            
            // The short delay comes after closing the current popup and before the event popup is
            // queued in front.
            FrameUtil.AfterDelay(0.2f, () =>
            {
                GlobalState.PopupService.EnqueueInFront(new LiveEventPopupConfig { Type = PopupType.PiggyBankEventPopup, eventKey = currentEvent.TaskID });
            });
        }
        
        private void Awake()
        {
            // Awake fills these fields before Start calls SetupPopupVariations, which reads them.
            piggyBankThreshold = GlobalState.User.bank.GetBankThreshold();
            currentEvent = GlobalState.LiveEventService.GetEventByType(QuestType.Bank);
            liveTimer.Setup(currentEvent);
        }

        private void Start()
        {
            SetupPopupVariations();
        }

        private void SetupPopupVariations()
        {
            isBuyActive = (currentEvent.Progress >= piggyBankThreshold.minCoins);
            isPiggyBankFull = currentEvent.Progress >= piggyBankThreshold.maxCoins;

            // Full wins over active. Below minCoins neither trigger fires and the animator keeps
            // its default state.
            if (isPiggyBankFull)
            {
                entryAnimator.SetTrigger(STORE_FULL_ACTIVE);
            }
            else if (isBuyActive)
            {
                entryAnimator.SetTrigger(STORE_ACTIVE);
            }

            coinsText.text = currentEvent.Progress.ToString();
            priceText.text = GlobalState.Store.LocalizedPriceStringForSKU(piggyBankThreshold.sku);
        }
    }
}
