/*
 * Clear goal that counts only bubbles whose clear method is Pop.
 */
namespace Questing.Goals
{
    public class PopQuestGoal : TypedClearQuestGoal
    {
        protected override BubbleDeathType DeathType
        {
            get
            {
                return BubbleDeathType.Pop;
            }
        }
    }
}
