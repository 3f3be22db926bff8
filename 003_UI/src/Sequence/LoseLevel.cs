namespace Sequence
{
    /// <summary>
    /// The level is lost (no moves left): the loss is counted and the lose plays (the animator's
    /// "Lose"; with none, straight back to the map).
    /// </summary>
    public class LoseLevel : LevelEndSequence
    {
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
            gs.GS.Api.Update();
            GlobalState.EventService.Dispatch(new LevelCompleteEvent(parameters.levelNumber, LevelResult.Lose));
            GlobalState.EventService.Dispatch(new Analytics.Events.RoundEndEvent(LevelResult.Lose, parameters.score, parameters.levelNumber));
            if (this.animator != null)
            {
                this.animator.SetTrigger("Lose");
            }
            else
            {
                this.ReturnToMap();
            }
        }
    }
}
