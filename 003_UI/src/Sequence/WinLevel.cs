using System;
using Service;

namespace Sequence
{
    /// <summary>
    /// The level is won: the stars earned by the score and the best score are saved, the next
    /// level opens, and the win plays (the animator's "Win", whose end sends
    /// ShowWinLevelPopupEvent; with none, at once): the win popup shows the stars, score and top
    /// score, and leaving it goes back to the map.
    /// </summary>
    public class WinLevel : LevelEndSequence
    {
        public WinLevel()
        {
            this.popupType = UI.Popup.PopupType.WinLevel;
            this.ropePopupType = UI.Popup.PopupType.WinRopeLevel;
        }

        protected override void Start()
        {
            base.Start();
            GlobalState.EventService.AddEventHandler<ShowWinLevelPopupEvent>(this.ShowPopup);
        }

        public override void Begin(LevelState parameters)
        {
            base.Begin(parameters);
            Service.UserStateService user = GlobalState.User;
            int number = parameters.levelNumber;
            State.LevelRecord record = user.levels[number];
            record.stars = Math.Max(record.stars, GetStars(parameters));
            record.score = Math.Max(record.score, parameters.score);
            // Before maxLevel rises: the bank, new-level quests, level-up events and attribution
            // count a win of the player's highest level. The completion goes first, so the
            // side-content goal has counted it when live events read their goals at the round's end.
            GlobalState.EventService.Dispatch(new LevelCompleteEvent(number, LevelResult.Win));
            GlobalState.EventService.Dispatch(new Analytics.Events.RoundEndEvent(LevelResult.Win, parameters.score, number));
            bool levelUp = number >= user.maxLevel;
            if (levelUp)
            {
                user.maxLevel = number + 1;
                GlobalState.EventService.Dispatch(new MaxLevelIncreasedEvent());
            }
            gs.GS.Api.Update();
            GlobalState.EventService.Dispatch(new LeaderboardsWinLevelEvent());
            if (levelUp)
            {
                // After the save: PVP sends the saved max level as its score, and live events read
                // the raised maxLevel.
                GlobalState.EventService.Dispatch(new Analytics.Events.LevelUpEvent());
            }
            if (this.animator != null)
            {
                this.animator.SetTrigger("Win");
            }
            else
            {
                this.ShowPopup();
            }
        }

        private void ShowPopup()
        {
            LevelState state = this.Parameters;
            var config = new UI.Popup.WinLevelPopupConfig
            {
                Type = this.popupType,
                level = state.levelNumber,
                stars = GetStars(state),
                score = state.score,
                topScore = GlobalState.User.levels[state.levelNumber].score
            };
            config.closeActions.Add(this.ReturnToMap);
            config.affirmativeActions.Add(this.ReturnToMap);
            GlobalState.PopupService.Enqueue(config);
            GlobalState.EventService.Dispatch(new FTUE.TutorialProgressEvent(FTUE.TutorialTrigger.PostLevelPopup, state.levelNumber));
        }

        /// <summary>
        /// One star for the win, two and three at the level's tuned scores.
        /// </summary>
        public static int GetStars(LevelState state)
        {
            ScoreTuningService tuning = GlobalState.ScoreTuningService;
            ScoreStarTuning stars = tuning == null ? null : tuning.GetTuningForLevel("level_" + state.levelNumber);
            if (stars == null)
            {
                return 1;
            }
            int two = stars.override2star > 0 ? stars.override2star : stars.tuned2star;
            int three = stars.override3star > 0 ? stars.override3star : stars.tuned3star;
            return state.score >= three ? 3 : state.score >= two ? 2 : 1;
        }
    }
}
