/// <summary>
/// The player's hearts changed (e.g. a purchase brought unlimited lives); heart displays refresh.
/// </summary>
public class HeartsEvent : GameEvent
{
}
