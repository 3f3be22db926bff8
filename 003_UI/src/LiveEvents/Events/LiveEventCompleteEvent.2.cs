/*
 * Game event naming the completed live event; LockedRewardsBanner hides on a matching key.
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
