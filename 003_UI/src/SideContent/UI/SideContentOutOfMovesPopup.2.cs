/*
 * Makes closing the side-content out-of-moves popup ask for confirmation. Close queues a quit
 * popup: cancelling queues this popup's Config again, and confirming ends the level as lost.
 */
using System;
using System.Collections.Generic;
using Analytics.Events;
using UI.Popup;

namespace SideContent.UI {
    public class SideContentOutOfMovesPopup : OutOfMovesPopup {
        public override void Setup(PopupConfig config) {
            PopupConfig popupConfig = config;
            popupConfig.closeActions = new List<System.Action> { () => {
                    GlobalState.PopupService.Enqueue(new GenericPopupConfig {
                        Type = PopupType.QuitLevel,
                        closeActions = new List<System.Action>() { ReturnToOutOfMoves },
                        affirmativeActions = new List<System.Action>() { ExitLevel }
                    });
                }
            };
            base.Setup(config);
        }

        private void ReturnToOutOfMoves() {
            GlobalState.PopupService.Enqueue(Config);
        }

        private void ExitLevel() {
            // The level number is saved as the last lost level before the round-end and
            // immediate-lose events go out.
            int lastLevelLost = Level.levelState.levelNumber;
            GlobalState.User.lastLevelLost = lastLevelLost;
            GlobalState.EventService.Dispatch<RoundEndEvent>(new RoundEndEvent(LevelResult.Lose, 0, -1));
            GlobalState.EventService.Dispatch<LoseLevelImmediatelyEvent>(new LoseLevelImmediatelyEvent());
        }
    }
}
