/// <summary>
/// Marker for everything sent through the EventService. Handlers are keyed by the runtime type of
/// the event, so an event carries no members of its own here.
/// </summary>
public interface GameEvent
{
}
