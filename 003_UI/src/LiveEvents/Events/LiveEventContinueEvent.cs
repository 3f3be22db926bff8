/*
 * Game event with no data, used to signal continuing a live event.
 */
namespace LiveEvents.Events
{
    public class LiveEventContinueEvent : GameEvent {}
}
