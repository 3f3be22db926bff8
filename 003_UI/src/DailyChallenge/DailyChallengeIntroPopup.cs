/*
 * Shows the daily challenge intro, with one main button whose label and action depend on the
 * affirmative actions in the config. An empty but non-null list labels it play, and OnPlay queues
 * the event popup. A non-empty list, as the event popup's info button passes, labels it close, and
 * OnPlay just closes. With a null list the label is left unchanged and OnPlay closes. OnPlayNow
 * always queues the event popup and closes.
 */
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace DailyChallenge {
	public class DailyChallengeIntroPopup : Popup {

        private const string PLAY_BTN_KEY = "popup_prelevel_play";
        private const string CLOSE_BTN_KEY = "event_daily_challenge_popup_check_rewards_close_button";

        public Text ButtonText;

        public override void Setup(PopupConfig config) {
            if (config.affirmativeActions != null) {
                string key = config.affirmativeActions.Count == 0 ? PLAY_BTN_KEY : CLOSE_BTN_KEY;
                ButtonText.text = GlobalState.TranslationService.GetTranslationForKey(key);
            }

            base.Setup(config);
        }

        public void OnPlay() {
            if (Config.affirmativeActions != null && Config.affirmativeActions.Count == 0) {
                PopupHelper.Enqueue(PopupType.DailyChallengeEvent);
            } else {
                Close();
            }
        }

        public void OnPlayNow() {
            PopupHelper.Enqueue(PopupType.DailyChallengeEvent);
            Close();
        }
    }
}
