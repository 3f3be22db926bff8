/*
 * Opens the popup type named by an event's definition. Setup must run first to cache the key and
 * type. LaunchPopup sends a badge click event and queues the popup with a close action that
 * reopens the live event menu. It then dispatches ClosePopupEvent.
 */
using System.Collections.Generic;
using Analytics.Events;
using Service;
using UI.Popup;
using UnityEngine;

namespace LiveEvents.UI {
  public class LiveEventPopupLauncher : MonoBehaviour {
    protected string eventKey;
    private PopupType popupType;

    public void Setup(string eventKey) {
      this.eventKey = eventKey;
      popupType = GlobalState.LiveEventService.Events[eventKey].Definition.eventPopupType;
    }

    public void LaunchPopup() {
      SendClickEvent();

      GlobalState.PopupService.Enqueue(new LiveEventPopupConfig {
        Type = popupType,
        eventKey = eventKey,
        closeActions = new List<System.Action>() { () => PopupHelper.Enqueue(PopupType.LiveEventMenu) }
      });
      GlobalState.EventService.Dispatch(new ClosePopupEvent());
    }

    protected void SendClickEvent() {
      GlobalState.EventService.Dispatch(new AppItemClickedEvent(string.Format("event_badge-{0}", eventKey)));
    }
  }
}
