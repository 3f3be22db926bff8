namespace Questing.Restrictions
{
    /// <summary>
    /// Passes events about a bubble whose type is one of the data values (a BubbleType each).
    /// </summary>
    public class BubbleTypeRestriction : BaseQuestRestriction
    {
        public override bool Pass(GameEvent gameEvent, int target)
        {
            Bubble bubble = null;
            if (gameEvent is BubbleModelEvent)
            {
                bubble = ((BubbleModelEvent)gameEvent).Model;
            }
            else if (gameEvent is GoalIncrementEvent)
            {
                bubble = ((GoalIncrementEvent)gameEvent).bubble;
            }
            return bubble != null && this.data.Contains((int)bubble.type);
        }
    }
}
