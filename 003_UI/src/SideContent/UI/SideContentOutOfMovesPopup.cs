/*
 * Out-of-moves popup for side-content levels that asks to quit instead of simply closing. Setup
 * replaces any close actions with one that queues a quit-level popup. Closing that popup re-queues
 * this one with its own config. Confirming it records the level as lost and ends the round as a
 * loss.
 */
using System;
using System.Collections.Generic;
using Analytics.Events;
using UI.Popup;

namespace SideContent.UI
{
    public class SideContentOutOfMovesPopup : OutOfMovesPopup
    {
        public override void Setup(PopupConfig config)
        {
            config.closeActions = new List<Action>
            {
                () => GlobalState.PopupService.Enqueue(new GenericPopupConfig
                {
                    Type = PopupType.QuitLevel,
                    closeActions = new List<Action> {ReturnToOutOfMoves},
                    affirmativeActions = new List<Action> { ExitLevel }
                })
            };
            
            base.Setup(config);
        }
        
        private void ReturnToOutOfMoves()
        {
            GlobalState.PopupService.Enqueue(Config);
        }
        
        private void ExitLevel()
        {
            var level = Level.levelState.levelNumber;
            GlobalState.User.lastLevelLost = level;
            GlobalState.EventService.Dispatch(new RoundEndEvent(LevelResult.Lose, 0, -1));
            GlobalState.EventService.Dispatch(new LoseLevelImmediatelyEvent());
        }
    }
}
