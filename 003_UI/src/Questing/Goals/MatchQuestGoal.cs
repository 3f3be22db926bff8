/*
 * Quest goal counting each BubbleMatchedEvent that passes its restrictions.
 */
namespace Questing.Goals
{
    public class MatchQuestGoal : BaseQuestGoal<BubbleMatchedEvent>
    {
    }
}
