namespace Questing.Restrictions
{
    /// <summary>
    /// Passes goal increments of the level goals named in the data (a GoalType each; any goal
    /// when there is none).
    /// </summary>
    public class ObjectiveRestriction : BaseQuestRestriction
    {
        public override bool Pass(GameEvent gameEvent, int target)
        {
            GoalIncrementEvent increment = gameEvent as GoalIncrementEvent;
            return increment != null && (this.data.Count == 0 || this.data.Contains((int)increment.Goal.Type));
        }
    }
}
