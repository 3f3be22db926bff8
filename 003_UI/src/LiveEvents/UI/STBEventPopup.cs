/*
 * Live-event popup that can tint its progress bar from a modifier asset named in the event
 * definition. It drops the continue action while the side-content map is open. It picks header and
 * body text from the event state: complete, out of time, or in progress. An in-progress target
 * that is an exact multiple of one million uses its own translation key, formatted with the count
 * of millions.
 */
using System;
using Sound;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using LiveEvents.Model;
using LiveEvents;
using SideContent;

namespace LiveEvents.UI {
	public class STBEventPopup : LiveEventPopup {
		private const long QUANTITYSEPARATOR = 1000000;
		private const string MILLION_DESCRIPTION_STB = "event_stb_global_million_popup_txt";

		public override void SetupProgressBarColor(Image imageFill) {
			// With no modifier named, only the base colouring runs.
			if(!String.IsNullOrEmpty(currentEvent.Definition.popupModifier)) {
				PopBubblesEventModifier popupModifier =  GlobalState.AssetService.LoadAsset<PopBubblesEventModifier>("LiveEvents/PopupModifiers/" + currentEvent.Definition.popupModifier);
				popupModifier.SetupProgressBarColor(imageFill);
			}			

			base.SetupProgressBarColor(imageFill);
		}

		protected override void OnContinue() {
			// Inside the side-content map, continue does nothing at all.
			if(!OpenSideContentMap.InMap()) {
				base.OnContinue();
			}
		}

		protected override void SetupText() {
			LiveEventDefinition definition = currentEvent.Definition;

			if (currentEvent.Complete) { // win
				SetupTextAndHeader(definition.headers.complete,
						definition.translations.complete);
			} else if (currentEvent.TimeRemaining <= 0) { // fail
				SetupTextAndHeader(definition.headers.fail,
						definition.translations.fail);
			} else { // progress
				// Example: a target of 3,000,000 passes and formats with 3. A target of 2,500,000
				// fails the modulo, so it uses the normal progress text with the full number, as
				// does any target under one million.
				if(currentEvent.Target >= QUANTITYSEPARATOR && currentEvent.Target % QUANTITYSEPARATOR == 0) {
					string translation = MILLION_DESCRIPTION_STB;
					SetupTextAndHeader(definition.headers.progress,
						translation, new object[] {currentEvent.Target / QUANTITYSEPARATOR});
				}
				else {
					string translation = definition.translations.progress;

					SetupTextAndHeader(definition.headers.progress,
						translation, new object[] {currentEvent.Target});
				}
			}
		}
	}
}
