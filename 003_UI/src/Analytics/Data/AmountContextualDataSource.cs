/*
 * Supplies the amount analytics value. GetData is registered under that key and passes each event
 * to the relay method tagged for its exact runtime type. No relay is registered for GameEvent, so
 * any event type not listed here yields null.
 */
namespace Analytics.Data
{
	using Advertisements.Events;
	using Analytics.Events;
	using Store;

	public sealed class AmountContextualDataSource : ContextualDataSource
	{
		private const string KEY = "amount";

		[DataProvider(KEY)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		[ContextualDataRelay(KEY, typeof(GameItemBuyEvent))]
		private object GameItemBuyAmount(GameItemBuyEvent gameEvent)
		{
			return gameEvent.amount;
		}

		[ContextualDataRelay(KEY, typeof(BonusReceivedEvent))]
		private object BonusAmount(BonusReceivedEvent gameEvent)
		{
			// If the bonus is not dealing with coins then amount means nothing to us
			return !gameEvent.item.Contains("coins") ? 0 : gameEvent.amount;
		}

		[ContextualDataRelay(KEY, typeof(PurchaseSuccessEvent))]
		private object PurchaseAmount(PurchaseSuccessEvent gameEvent)
		{
			return gameEvent.storeItem.coins;
		}

		[ContextualDataRelay(KEY, typeof(GiftReceivedEvent))]
		private object GiftAmount(GiftReceivedEvent gameEvent)
		{
			// Any gift whose ID contains unlimited_lives counts as one, whatever amount the event
			// carries.
			if (gameEvent.giftID.Contains("unlimited_lives"))
			{
				return 1;
			}
			return gameEvent.amount;
		}

		[ContextualDataRelay(KEY, typeof(SocialAskGiftEvent))]
		private object GiftAmount(SocialAskGiftEvent gameEvent)
		{
			return gameEvent.amount;
		}

		[ContextualDataRelay(KEY, typeof(VideoCompleteEvent))]
		private object GiftAmount(VideoCompleteEvent gameEvent)
		{
			// Coin rewards report their quantity and unlimited lives count as one; any other
			// reward name yields null.
			if (gameEvent.Reward.name.Contains("coins"))
			{
				return gameEvent.Reward.quantity;
			}
            if (gameEvent.Reward.name.Contains("unlimited_lives"))
            {
                return 1;
            }
			return null;
		}
	}
}
