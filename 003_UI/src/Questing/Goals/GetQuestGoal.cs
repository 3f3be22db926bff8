/*
 * Quest goal counting each GoalIncrementEvent that passes its restrictions.
 */
namespace Questing.Goals
{
    public class GetQuestGoal : BaseQuestGoal<GoalIncrementEvent>
    {
    }
}
