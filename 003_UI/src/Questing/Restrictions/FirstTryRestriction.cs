using Analytics.Events;

namespace Questing.Restrictions
{
    /// <summary>
    /// Passes rounds of a level the player had never lost.
    /// </summary>
    public class FirstTryRestriction : BaseQuestRestriction
    {
        public override bool Pass(GameEvent gameEvent, int target)
        {
            RoundEndEvent roundEnd = gameEvent as RoundEndEvent;
            return roundEnd != null && roundEnd.Level > 0 && GlobalState.User.levels[roundEnd.Level].timesLost == 0;
        }
    }
}
