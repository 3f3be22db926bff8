/// <summary>
/// Empty event type with no payload; listeners act on its arrival alone.
/// </summary>
public class PowerUpChargeEvent : GameEvent {
}
