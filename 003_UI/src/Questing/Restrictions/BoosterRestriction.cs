using Analytics.Events;

namespace Questing.Restrictions
{
    /// <summary>
    /// Passes activations of the boosters named in the data (any booster when there is none).
    /// </summary>
    public class BoosterRestriction : BaseQuestRestriction
    {
        public override bool Pass(GameEvent gameEvent, int target)
        {
            BoosterActivatedEvent activated = gameEvent as BoosterActivatedEvent;
            return activated != null && (this.data.Count == 0 || this.data.Contains((int)activated.type));
        }
    }
}
