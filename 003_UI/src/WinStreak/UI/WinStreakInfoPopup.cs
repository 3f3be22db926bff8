/*
 * Info popup for the win streak. Setup empties both action lists before the base setup runs.
 * LaunchEventPopup queues the main win streak popup under the same event key.
 */
using System;
using System.Collections.Generic;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace WinStreak.UI {
	public sealed class WinStreakInfoPopup : Popup {
		public override void Setup(PopupConfig config) {
			// Any actions the caller supplied are discarded.
			config.affirmativeActions = new List<Action>();
			config.closeActions = new List<Action>();
			base.Setup(config);
		}

		private void LaunchEventPopup() {
			GlobalState.PopupService.Enqueue(new LiveEvents.UI.LiveEventPopupConfig {
				Type = PopupType.WinStreakEvent,
				eventKey = ((LiveEvents.UI.LiveEventPopupConfig) Config).eventKey
			});
		}
	}
}
