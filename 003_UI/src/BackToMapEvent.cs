/// <summary>
/// Unpooled game event with no payload, so handlers react to its type alone.
/// </summary>
public class BackToMapEvent : GameEvent {
    public BackToMapEvent() {}
}
