/*
 * Shows a live event's intro popup. Setup looks the event up by key, sends its viewed analytics,
 * sets the header when a header key exists and fills the main text from the intro key, then hands
 * off to the base popup. End-goal events format the text with the target and the translated name
 * of their first restriction; other events get only the target.
 */
using Questing;
using Questing.Restrictions;
using Service;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

public class LiveEventIntroPopup : Popup {
  [SerializeField]
  protected Localization.LocalizedText headerText;

  [SerializeField]
  protected Localization.LocalizedText mainText;

  [SerializeField]
  protected LiveEvents.LiveEvent currentEvent;

  public override void Setup(PopupConfig config) {
    // Only eventKey is read from the config; the event always comes from the service's events.
    currentEvent = GlobalState.LiveEventService.Events[((LiveEvents.UI.LiveEventPopupConfig)config).eventKey];
    currentEvent.SendViewedAnalytics();
    if (headerText != null && !string.IsNullOrEmpty(currentEvent.Definition.translations.header)) {
      headerText.SetLocalizedText(currentEvent.Definition.translations.header);
      headerText.Refresh();
    }

    SetupText();

    base.Setup(config);
  }

  protected virtual void SetupText() {
    var definition = currentEvent.Definition;
    if (currentEvent.Definition.type == Questing.QuestType.Pop) {
      // Needs at least one restriction; its type string becomes translated text through GetColor.
      SetupTextAndHeader(definition.translations.intro, currentEvent.Target, GetColor(definition.restrictions[0]));
      return;
    }

    SetupTextAndHeader(definition.translations.intro, currentEvent.Target);
  }

  protected void SetupTextAndHeader(string localizeKey, params object[] formatArgs) {
    if (!string.IsNullOrEmpty(localizeKey)) {
      mainText.SetLocalizedText(localizeKey, formatArgs);
    }
  }

  protected string GetColor(string color) {
    var factory = GlobalState.QuestService.RestrictionFactory;
    var restriction = factory.GetDefinitionByType(color);
    return GlobalState.TranslationService.GetTranslationForKey(restriction.TranslationKey);
  }
}
