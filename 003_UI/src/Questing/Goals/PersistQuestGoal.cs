/*
 * Quest goal counting BubbleMatchedEvent, the same event type as MatchQuestGoal.
 */
namespace Questing.Goals
{
    public class PersistQuestGoal : BaseQuestGoal<BubbleMatchedEvent>
    {
    }
}
