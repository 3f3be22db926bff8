/*
 * Game event raised with the key of a live event that has completed.
 */
namespace LiveEvents.Events
{
    public sealed class LiveEventCompleteEvent : GameEvent
    {
        public readonly string eventKey;

        public LiveEventCompleteEvent(string eventKey)
        {
            this.eventKey = eventKey;
        }
    }
}
