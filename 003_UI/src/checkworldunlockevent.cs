/// <summary>
/// Empty event class with nothing to read but its type.
/// </summary>
public class CheckWorldUnlockEvent : GameEvent {

}
