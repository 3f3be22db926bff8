/// <summary>
/// Event with no members; dispatching it is the whole signal.
/// </summary>
public class NoReplayOnLoseEvent : GameEvent {
}
