/*
 * Badge that looks up the Bank live event on Start, hands it to the countdown timer, shows its
 * progress as the coin count, and opens the piggy bank popup for that event when asked.
 */
using static GameConfig;
using Questing;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace LiveEvents.UI
{
    public class PiggyBankBadge : MonoBehaviour
    {
        [SerializeField] private LiveEventUITimer timer;
        [SerializeField] private Text coins;
        
        private LiveEvent piggyBankEvent;

        private void Start()
        {
            piggyBankEvent = GlobalState.LiveEventService.GetEventByType(QuestType.Bank);
            timer.Setup(piggyBankEvent);
            coins.text = piggyBankEvent.Progress.ToString();
        }

        public void ShowPiggyBankPopup()
        {
            // The event's TaskID is passed as the popup's eventKey so the popup opens for this
            // event.
            GlobalState.PopupService.Enqueue(new LiveEventPopupConfig { Type = PopupType.PiggyBankEventPopup, eventKey = piggyBankEvent.TaskID });
        }
    }
}
