namespace Sequence
{
    /// <summary>
    /// The level is lost (no moves left): the loss is counted and the lose plays (the animator's
    /// "Lose"; with none, the lose popup at once). The popup's retry plays the level again, unless
    /// NoReplayOnLoseEvent came; closing it goes back to the map.
    /// </summary>
    public class LoseLevel : LevelEndSequence
    {
        private bool noReplay;

        public LoseLevel()
        {
            this.ropePopupType = UI.Popup.PopupType.LoseRopeLevel;
        }

        protected override void Start()
        {
            base.Start();
            GlobalState.EventService.AddEventHandler<NoReplayOnLoseEvent>(() => this.noReplay = true);
        }

        /// <summary>
        /// The scene a replay loads.
        /// </summary>
        protected virtual string LevelScene
        {
            get { return "Scenes/Level"; }
        }

        public override void Begin(LevelState parameters)
        {
            base.Begin(parameters);
            State.LevelRecord record = GlobalState.User.levels[parameters.levelNumber];
            record.timesLost = record.timesLost + 1;
            // The side-content map resets its event's steps, and the main map takes one off a win
            // streak, when they next start.
            if (GlobalState.Instance.CurrentGameSection == GameSection.SideContent)
            {
                GlobalState.User.sideContentLoseLevel = true;
            }
            else
            {
                GlobalState.User.normalLoseLevel = true;
            }
            gs.GS.Api.Update();
            GlobalState.EventService.Dispatch(new LevelCompleteEvent(parameters.levelNumber, LevelResult.Lose));
            GlobalState.EventService.Dispatch(new Analytics.Events.RoundEndEvent(LevelResult.Lose, parameters.score, parameters.levelNumber));
            if (this.animator != null)
            {
                this.animator.SetTrigger("Lose");
            }
            else
            {
                this.ShowPopup();
            }
        }

        private void ShowPopup()
        {
            var config = new UI.Popup.PopupConfig { Type = this.popupType };
            config.closeActions.Add(this.ReturnToMap);
            config.affirmativeActions.Add(this.noReplay ? (System.Action)this.ReturnToMap : this.Replay);
            GlobalState.PopupService.Enqueue(config);
            GlobalState.EventService.Dispatch(new FTUE.TutorialProgressEvent(FTUE.TutorialTrigger.PostLevelPopup, this.Parameters.levelNumber));
        }

        private void Replay()
        {
            GlobalState.SceneService.TransitionToScene(this.LevelScene);
        }
    }
}
