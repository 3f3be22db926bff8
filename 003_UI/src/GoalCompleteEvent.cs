/*
 * Goal event subtype; the base constructor stores the goal and updates BirdsAmount.
 */
using Goal;

public class GoalCompleteEvent : BaseGoalEvent
{
    public GoalCompleteEvent(LevelGoal goal) : base (goal)
    {}
}
