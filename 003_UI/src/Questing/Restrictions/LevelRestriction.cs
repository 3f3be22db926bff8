using Analytics.Events;

namespace Questing.Restrictions
{
    /// <summary>
    /// The target is a level number: the quest is complete once a level at or past it is won.
    /// </summary>
    public class LevelRestriction : BaseQuestRestriction
    {
        public override bool ForceComplete
        {
            get { return true; }
        }

        public override bool Pass(GameEvent gameEvent, int target)
        {
            RoundEndEvent roundEnd = gameEvent as RoundEndEvent;
            return roundEnd != null && roundEnd.Level >= target;
        }
    }
}
