/*
 * Goal event subtype; the base constructor stores the goal and updates BirdsAmount.
 */
using Goal;

public class GoalCreatedEvent : BaseGoalEvent
{
    public GoalCreatedEvent(LevelGoal goal) : base (goal)
    {}
}
