/*
 * Out-of-moves popup for win streaks. When the streak has progress, closing queues a
 * quit-confirmation popup instead of running the original close actions. That confirmation copies
 * the pricing data and runs this popup's affirmative actions as its close actions.
 */
using LiveEvents;
using System;
using System.Collections.Generic;
using UI.Popup;

namespace WinStreak.UI {
    public class WinStreakOutOfMovesPopup : OutOfMovesPopup {
		List<Action> closeActions;

        public override void Setup(PopupConfig config) {
			LiveEvent streakEvent = GlobalState.LiveEventService.GetWinStreak();
			// With no streak, or zero progress, the config is left as given.
			if(streakEvent != null && streakEvent.Progress > 0 ) {
				config.closeActions = new List<Action> {
					() => {
						GlobalState.PopupService.Enqueue(ConfirmQuitConfig());
					}
				};
			}
            base.Setup(config);
        }

		private PopupConfig ConfirmQuitConfig() {
			OutOfMovesPopupConfig config = (OutOfMovesPopupConfig) Config;
			// Builds a new config rather than reusing the stored one, then retypes it as
			// QuitLevel.
			var outOfMovesConfig = new OutOfMovesPopupConfig(config.cost, config.discount, config.basePrice, config.booster, config.boosterPrice);
			outOfMovesConfig.Type = PopupType.QuitLevel;
			outOfMovesConfig.closeActions = Config.affirmativeActions;
			return outOfMovesConfig;
		}
    }
}
