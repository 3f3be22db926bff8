/*
 * Quest goal counting each BubbleClearedEvent that passes its restrictions.
 */
namespace Questing.Goals
{
    public class ClearQuestGoal : BaseQuestGoal<BubbleClearedEvent>
    {
    }
}
