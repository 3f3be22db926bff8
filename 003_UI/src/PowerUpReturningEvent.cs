/// <summary>
/// Field-less event; its dispatch alone is the message.
/// </summary>
public class PowerUpReturningEvent : GameEvent {
}
