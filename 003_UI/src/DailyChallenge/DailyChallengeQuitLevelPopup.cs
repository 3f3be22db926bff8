/*
 * Quit confirmation for a daily challenge level. Setup shows this play's rescued-bird count and,
 * unless this is the level's first play, also reveals the top count for the level. OnQuit disables
 * the quit button so it cannot be pressed again, adds a return-to-map close action, flags the
 * service as quitting, dispatches a level-complete event and closes.
 */
using UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;

namespace DailyChallenge {
    public class DailyChallengeQuitLevelPopup : Popup {
        [SerializeField] GameObject firstPlayerBirdsRescuedContainer;
        [SerializeField] Text firstPlayerBirdsRescued;
        [SerializeField] Text currentBirdsRescued;
        [SerializeField] Button quitButton;

        public override void Setup(PopupConfig genericConfig) {
            base.Setup(genericConfig);
            var dailyChallengeService = GlobalState.DailyChallengeService;
            if (!dailyChallengeService.IsCurrentLevelFirstPlay()) {
                firstPlayerBirdsRescued.text = dailyChallengeService.CurrentLevelTopBirdsRescued().ToString();
                firstPlayerBirdsRescuedContainer.SetActive(true);
            }
            currentBirdsRescued.text = dailyChallengeService.BirdsRescuedThisPlay.ToString();
        }

        public void OnQuit() {
            quitButton.interactable = false;

            // This is added before the close call so that the map transition runs as one of the
            // popup's close actions.
            AddAction(ref genericConfig.closeActions, ReturnToMap);
            GlobalState.DailyChallengeService.IsQuitting = true;
            GlobalState.EventService.Dispatch(new DailyChallengeLevelCompleteEvent());
            CloseIgnoringBlockade();
        }

        void ReturnToMap() {
            GlobalState.SceneService.TransitionToScene("Scenes/Map");
        }
    }
}
