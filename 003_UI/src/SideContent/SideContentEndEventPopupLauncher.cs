/*
 * When its scene starts and the side-content event is missing or out of time, it puts an
 * end-of-event popup at the front of the queue. The one action list is used for both close and
 * affirmative, so either button returns to the main map.
 */
using System.Collections.Generic;
using LiveEvents;
using LiveEvents.UI;
using Questing;
using UI.Popup;
using UnityEngine;

namespace SideContent {
    public class SideContentEndEventPopupLauncher : MonoBehaviour {
        [SerializeField] private PopupType popupType;

        private void Start() {
            LiveEvent loginEvent = GlobalState.LiveEventService.GetEventByType(QuestType.SideContent);

            if(loginEvent == null || loginEvent.TimeRemaining <= 0) {
                List<System.Action> closeActions = new List<System.Action>() { OpenSideContentMap.ReturnToMainMap };

                GlobalState.PopupService.EnqueueInFront(new LiveEventPopupConfig {
                    Type = popupType,
                    liveEvent = loginEvent,
                    closeActions = closeActions,
                    affirmativeActions = closeActions
                });
            }
        }
    }
}
