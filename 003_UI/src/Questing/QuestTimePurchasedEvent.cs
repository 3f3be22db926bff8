namespace Questing
{
    /// <summary>
    /// The player bought more time for the current quests.
    /// </summary>
    public class QuestTimePurchasedEvent : GameEvent
    {
    }
}
