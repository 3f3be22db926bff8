/*
 * Event with no fields; only its type carries meaning for handlers.
 */
namespace Analytics.Events
{
	public sealed class SessionStartEvent : GameEvent
	{
	}
}
