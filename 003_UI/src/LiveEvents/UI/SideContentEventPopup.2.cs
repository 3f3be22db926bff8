/*
 * Decides what the side-content event popup does on continue or close: while the event has time
 * left, continue dispatches a continue event; once time is up, either action leaves the
 * side-content map for the main map.
 */
using LiveEvents.Events;
using LiveEvents.UI;
using Questing;
using SideContent;
using UI.Popup;
using UI.Reward;
using UnityEngine;

namespace LiveEvents.UI {
    public class SideContentEventPopup : LiveEventPopup {

        protected override void OnContinue() {
            // The backup pairs with the RestorePopup call that OpenSideContentMap.ReturnToMainMap
            // makes.
            GlobalState.PopupService.BackupPopup();
            if(currentEvent.TimeRemaining > 0) {
                GlobalState.EventService.Dispatch<LiveEventContinueEvent>(new LiveEventContinueEvent());
            }
            else {
                ReturnToMainMap();
            }
        }

        protected override void OnClose() {
            if(currentEvent.TimeRemaining <= 0) {
                ReturnToMainMap();
            }
        }

        private void ReturnToMainMap() {
            // Outside the side-content map nothing is dispatched, so an expired event just closes
            // the popup.
            if(OpenSideContentMap.InMap()) {
                GlobalState.EventService.Dispatch<ReturnToMainMapEvent>(new ReturnToMainMapEvent());
            }
        }
    }
}
