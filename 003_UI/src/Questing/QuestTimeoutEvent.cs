namespace Questing
{
    /// <summary>
    /// The quests' time ran out before they were all finished.
    /// </summary>
    public class QuestTimeoutEvent : GameEvent
    {
    }
}
