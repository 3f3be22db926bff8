/*
 * Shows how many birds were rescued in the play just finished. Setup adds a close action that
 * returns to the map scene. OnClose and OnGreat both dispatch the level-complete event, then
 * close, which runs that return.
 */
using Service;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace DailyChallenge {
	public class DailyChallengeLevelCompletedPopup : Popup {
        [SerializeField] private Text birdsRescued;

        public override void Setup(PopupConfig genericConfig) {
            base.Setup(genericConfig);

            birdsRescued.text = GlobalState.DailyChallengeService.BirdsRescuedThisPlay.ToString();
            AddAction(ref genericConfig.closeActions, ReturnToMap);
        }

        public void OnClose() {
            GlobalState.EventService.Dispatch(new DailyChallengeLevelCompleteEvent());
            Close();
        }

        public void OnGreat() {
            OnClose();
        }

        private void ReturnToMap() {
			GlobalState.SceneService.TransitionToScene("Scenes/Map", true);
		}        
    }
}
