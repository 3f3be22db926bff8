using Analytics.Events;

namespace Questing.Restrictions
{
    /// <summary>
    /// Counts won rounds in a row (a loss starts again); the quest is complete once the streak
    /// reaches the target.
    /// </summary>
    public class StreakRestriction : BaseQuestRestriction
    {
        private int streak;

        public override bool ForceComplete
        {
            get { return true; }
        }

        public override void Restart()
        {
            this.streak = 0;
            GlobalState.EventService.RemoveEventHandler<RoundEndEvent>(this.OnRoundEnd);
            GlobalState.EventService.AddEventHandler<RoundEndEvent>(this.OnRoundEnd);
        }

        public override bool Pass(GameEvent gameEvent, int target)
        {
            return this.streak >= target;
        }

        private void OnRoundEnd(RoundEndEvent gameEvent)
        {
            this.streak = gameEvent.Result == LevelResult.Win ? this.streak + 1 : 0;
        }
    }
}
