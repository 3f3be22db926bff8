/*
 * Quit popup that dispatches NoReplayOnLoseEvent every time it is set up, before the base popup
 * setup runs.
 */
using Facebook.Unity;
using UI.Popup;
using UnityEngine;

namespace SideContent.UI
{
    /// <summary>
    /// SideContentQuitPopup is needed to remove the replay live
    /// </summary>
    public class SideContentQuitPopup : Popup
    {
        public override void Setup(PopupConfig config)
        {
            GlobalState.EventService.Dispatch(new NoReplayOnLoseEvent());
            base.Setup(config);
        }
    }
}
