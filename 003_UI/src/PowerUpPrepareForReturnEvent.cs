/// <summary>
/// Payload-free event; subscribers key on the type.
/// </summary>
public class PowerUpPrepareForReturnEvent : GameEvent {
}
