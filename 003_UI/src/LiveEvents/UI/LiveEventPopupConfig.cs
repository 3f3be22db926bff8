/*
 * Popup config naming a live event by key or carrying the event itself.
 */
using UI.Popup;

namespace LiveEvents.UI {
  public class LiveEventPopupConfig : PopupConfig {
    public string eventKey;
    public LiveEvent liveEvent;
  }
}
