/// <summary>
/// Unpooled event with no payload, so handlers react to its type alone.
/// </summary>
public class GSConfigChangeEvent : GameEvent {
    public GSConfigChangeEvent() : base() { }
}
