/*
 * Tells listeners not to offer a replay on loss before the quit popup sets itself up.
 */
using UI.Popup;

namespace SideContent.UI {
    public class SideContentQuitPopup : Popup {
        public override void Setup(PopupConfig config) {
            GlobalState.EventService.Dispatch<NoReplayOnLoseEvent>(new NoReplayOnLoseEvent());
            base.Setup(config);
        }
    }
}
