namespace Questing
{
    /// <summary>
    /// The quests were replaced or changed; quest views rebuild their rows.
    /// </summary>
    public class UpdateQuestsEvent : GameEvent
    {
    }
}
