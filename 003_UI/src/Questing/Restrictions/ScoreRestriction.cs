using Analytics.Events;

namespace Questing.Restrictions
{
    /// <summary>
    /// Passes rounds that ended with at least the score in the data.
    /// </summary>
    public class ScoreRestriction : BaseQuestRestriction
    {
        public override bool Pass(GameEvent gameEvent, int target)
        {
            RoundEndEvent roundEnd = gameEvent as RoundEndEvent;
            return roundEnd != null && roundEnd.Score >= DataOr(0);
        }
    }
}
