namespace Questing.Restrictions
{
    /// <summary>
    /// Passes only the goal increment that completes the level's objective (every bird freed).
    /// </summary>
    public class AllBirdsObjectiveRestriction : BaseQuestRestriction
    {
        public override bool Pass(GameEvent gameEvent, int target)
        {
            GoalIncrementEvent increment = gameEvent as GoalIncrementEvent;
            return increment != null && increment.Goal.CurrentValue >= increment.Goal.TargetValue;
        }
    }
}
