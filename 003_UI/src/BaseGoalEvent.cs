/*
 * Base for goal events; constructing any of them also copies the goal's current value into
 * Level.levelState.BirdsAmount.
 */
using Goal;

public class BaseGoalEvent : GameEvent
{
    public LevelGoal Goal { get; private set; }

    public BaseGoalEvent(LevelGoal goal)
    {
        Goal = goal;
        Level.levelState.BirdsAmount = goal.CurrentValue;
    }
}
