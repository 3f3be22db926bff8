/*
 * Marker game event with no data; only its type is dispatched.
 */
namespace LiveEvents.Events
{
	public class PopupSkipAnimationEvent : GameEvent
	{
	}
}
