namespace Questing.Restrictions
{
    /// <summary>
    /// The whole target must be reached within one shot; once it is, the quest is complete.
    /// </summary>
    public class SingleThrowRestriction : ShotRestriction
    {
        public override bool ForceComplete
        {
            get { return true; }
        }

        public override bool Pass(GameEvent gameEvent, int target)
        {
            this.shotCount++;
            return this.shotCount >= target;
        }
    }
}
