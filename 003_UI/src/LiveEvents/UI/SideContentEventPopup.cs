/*
 * Side-content version of the event popup whose buttons choose between resuming the event and
 * leaving the side-content map. Continue resumes while time remains and leaves otherwise; closing
 * leaves only once time has run out. Leaving dispatches ReturnToMainMapEvent only when the
 * side-content map is open.
 */
using LiveEvents.Events;
using LiveEvents.Model;
using SideContent;
using UI.Popup;

namespace LiveEvents.UI
{
    /// <summary>
    /// The event popup for SideContent
    /// </summary>
    public class SideContentEventPopup : LiveEventPopup
    {
        protected override void OnContinue()
        {
            GlobalState.PopupService.BackupPopup();
            if (currentEvent.TimeRemaining > 0)
            {
                GlobalState.EventService.Dispatch(new LiveEventContinueEvent());
            }
            else
            {
                ReturnToMainMap();
            }
        }

        protected override void OnClose()
        {
            if (currentEvent.TimeRemaining <= 0)
            {
                ReturnToMainMap();
            }
        }
        
        private void ReturnToMainMap()
        {
            if (OpenSideContentMap.InMap())
            {
                GlobalState.EventService.Dispatch(new ReturnToMainMapEvent());
            }
        }
    }
}
