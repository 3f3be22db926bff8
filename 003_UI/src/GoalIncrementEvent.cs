/*
 * Goal event that also carries the Bubble and score behind the increment, while BaseGoalEvent
 * still syncs BirdsAmount on creation.
 */
using Goal;

public class GoalIncrementEvent : BaseGoalEvent
{
    public Bubble bubble;
    public int score;

    public GoalIncrementEvent(LevelGoal goal, Bubble bubble, int score) : base(goal)
    {
        this.bubble = bubble;
        this.score = score;
    }
}
