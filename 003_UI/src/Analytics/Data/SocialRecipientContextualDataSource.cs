/*
 * Supplies recipient_id for gift asks, gift sends and invites, each through an overload that reads
 * the event's recipientID. No GameEvent fallback is registered, so other event types yield null.
 */
namespace Analytics.Data
{
	using Analytics.Events;

	public sealed class SocialRecipientContextualDataSource : ContextualDataSource
	{
		private const string KEY = "recipient_id";

		[DataProvider(KEY)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		[ContextualDataRelay(KEY, typeof(SocialAskGiftEvent))]
		private object RecipientID(SocialAskGiftEvent gameEvent)
		{
			return gameEvent.recipientID;
		}

		[ContextualDataRelay(KEY, typeof(SocialSendGiftEvent))]
		private object RecipientID(SocialSendGiftEvent gameEvent)
		{
			return gameEvent.recipientID;
		}

		[ContextualDataRelay(KEY, typeof(SocialInviteEvent))]
		private object RecipientID(SocialInviteEvent gameEvent)
		{
			return gameEvent.recipientID;
		}
	}
}
