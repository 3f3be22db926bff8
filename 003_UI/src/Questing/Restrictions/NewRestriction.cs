using Analytics.Events;

namespace Questing.Restrictions
{
    /// <summary>
    /// Passes rounds of a level new to the player: none before it was ever scored.
    /// </summary>
    public class NewRestriction : BaseQuestRestriction
    {
        public override bool Pass(GameEvent gameEvent, int target)
        {
            RoundEndEvent roundEnd = gameEvent as RoundEndEvent;
            return roundEnd != null && roundEnd.Level >= GlobalState.User.maxLevel;
        }
    }
}
