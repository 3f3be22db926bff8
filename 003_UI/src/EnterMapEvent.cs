/// <summary>
/// Unpooled event with no payload; its explicit base() call adds nothing beyond the implicit one.
/// </summary>
public class EnterMapEvent : GameEvent {
    public EnterMapEvent() : base() {}
}
