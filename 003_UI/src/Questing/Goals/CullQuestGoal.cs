/*
 * Clear goal that counts only bubbles whose clear method is Cull.
 */
namespace Questing.Goals
{
    public class CullQuestGoal : TypedClearQuestGoal
    {
        protected override BubbleDeathType DeathType
        {
            get
            {
                return BubbleDeathType.Cull;
            }
        }
    }
}
