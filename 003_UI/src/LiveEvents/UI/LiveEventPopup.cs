/*
 * Runs the main live event popup. Setup resolves the event and sends its viewed analytics. It sets
 * the header and picks the body text and header image from the event's state. It then starts the
 * timer and adds continue and close handlers to the config. The progress bar under
 * progressBarAnchor is set up at end of frame, and subclasses may recolor its fill through
 * SetupProgressBarColor.
 */
using System.Collections.Generic;
using Analytics.Events;
using LiveEvents.Events;
using Service;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace LiveEvents.UI {
  public class LiveEventPopup : global::UI.Popup.Popup {
    [SerializeField]
    protected GameObject progressBarAnchor;

    [SerializeField]
    protected Localization.LocalizedText headerText;

    [SerializeField]
    protected Image headerImage;

    [SerializeField]
    protected Localization.LocalizedText mainText;

    [SerializeField]
    protected LiveEventUITimer timer;

    [SerializeField]
    protected LiveEvent currentEvent;

    public override void Setup(PopupConfig config) {
      base.Setup(config);

      var liveEventConfig = (LiveEventPopupConfig)config;
      // An event passed in the config takes precedence over a lookup by eventKey.
      currentEvent = liveEventConfig.liveEvent ?? GlobalState.LiveEventService.Events[liveEventConfig.eventKey];
      currentEvent.SendViewedAnalytics();
      taskID = currentEvent.TaskID;
      if (!string.IsNullOrEmpty(currentEvent.Definition.translations.header)) {
        headerText.SetLocalizedText(currentEvent.Definition.translations.header);
        headerText.Refresh();
      }

      SetupText();
      if (progressBarAnchor != null) {
        // The bar is looked up at end of frame rather than now. If none is found under the anchor,
        // the popup runs without one.
        FrameUtil.AtEndOfFrame(() => {
          var progressBar = progressBarAnchor.GetComponentInChildren<LiveEventProgressBar>();
          if (progressBar != null) {
            progressBar.Setup(currentEvent);
            SetupProgressBarColor(progressBar.progressBar);
          }
        });
      }

      timer.Setup(currentEvent);

      // Lists are created when null and otherwise appended to, so actions the caller already
      // supplied are kept.
      config.affirmativeActions = config.affirmativeActions ?? new List<System.Action>(1);
      config.affirmativeActions.Add(OnContinue);
      config.closeActions = config.closeActions ?? new List<System.Action>(1);
      config.closeActions.Add(OnClose);
    }

    protected virtual void SetupText() {
      var definition = currentEvent.Definition;
      // Completion wins over failure: a complete event shows the complete text even when its time
      // has run out.
      if (currentEvent.Complete) {
        SetupTextAndHeader(definition.headers.complete, definition.translations.complete);
      } else if (currentEvent.TimeRemaining <= 0) {
        SetupTextAndHeader(definition.headers.fail, definition.translations.fail);
      } else {
        SetupTextAndHeader(definition.headers.progress, definition.translations.progress, currentEvent.Target);
      }
    }

    public virtual void SetupProgressBarColor(Image imageFill) {
    }

    protected void SetupTextAndHeader(string headerKey, string localizeKey, params object[] formatArgs) {
      // headerKey names a sprite asset, not a translation.
      if (!string.IsNullOrEmpty(headerKey) && headerImage != null) {
        headerImage.sprite = GlobalState.AssetService.LoadAsset<Sprite>(headerKey);
      }

      if (!string.IsNullOrEmpty(localizeKey)) {
        mainText.SetLocalizedText(localizeKey, formatArgs);
      }
    }

    protected virtual void OnContinue() {
      // Invoke finds the method by name on this component, so a private method such as
      // OnContinueSTB can be the target.
      Invoke(currentEvent.Definition.onContinueFunction, 0);
    }

    protected virtual void OnClose() {
    }

    private void OnContinueSTB() {
      EnterLevelHelper.GoToMaxLevelInFront();
      PopupHelper.Enqueue(PopupType.LiveEventMenu);
    }
  }
}
