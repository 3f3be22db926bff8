/*
 * Popup that loads its modifier asset from "LiveEvents/PopupModifiers/" by the definition's
 * popupModifier name and sets the modifier up first. The text then follows the event's state:
 * complete, failed once time runs out, or in progress with the target. The complete and progress
 * texts take their color from the first restriction, so the definition needs at least one.
 */
using UnityEngine;
using LiveEvents.Model;

namespace LiveEvents.UI
{
    /// <summary>
    /// A popup that handles the use case for Fourth of July Live events
    /// </summary>
    public class FourthOfJulyEventPopup : PopBubbleEventPopup
    {
        protected override void SetupText()
        {
            LiveEventDefinition definition = currentEvent.Definition;

            modifier = GlobalState.AssetService.LoadAsset<PopBubblesEventModifier>("LiveEvents/PopupModifiers/" + currentEvent.Definition.popupModifier);
            modifier.Setup(this);

            if (currentEvent.Complete)
            {
                SetupTextAndHeader(definition.headers.complete, definition.translations.complete, GetColor(definition.restrictions[0]));
            }
            else if (currentEvent.TimeRemaining <= 0)
            {
                SetupTextAndHeader(definition.headers.fail, definition.translations.fail);
            }
            else
            {
                SetupTextAndHeader(definition.headers.progress, definition.translations.progress, currentEvent.Target, GetColor(definition.restrictions[0]));

            }
        }


    }
}
