namespace Questing
{
    /// <summary>
    /// The player asks for a new set of quests (all collected, or time ran out and no time was bought).
    /// </summary>
    public class QuestResetEvent : GameEvent
    {
    }
}
