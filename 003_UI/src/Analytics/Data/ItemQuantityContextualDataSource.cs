namespace Analytics.Data
{
	using Advertisements.Events;
	using Analytics.Events;

	/// <summary>
	/// Answers "item_qty", the count of items granted or used.
	/// </summary>
	public sealed class ItemQuantityContextualDataSource : ContextualDataSource
	{
		private const string KEY = "item_qty";

		[DataProvider(KEY)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		[ContextualDataRelay(KEY, typeof(GameItemBuyEvent))]
        private object Quantity(GameItemBuyEvent gameEvent)
        {
            return gameEvent.quantity;
        }

		[ContextualDataRelay(KEY, typeof(BonusReceivedEvent))]
		private object Quantity(BonusReceivedEvent gameEvent)
		{
			// If the bonus is unlimited lives then the quantity passed in the event is an amount of hours.  Hours are useless to us so just convert to 1 for the game's usage
            int amount = ((gameEvent.item == "unlimited_lives") || (gameEvent.item == "crm_unlimited_lives")) ? 1 : gameEvent.amount;
			// If the bonus is dealing with coins then the amount is meaningless
			return !gameEvent.item.Contains("coins") ? amount : 1;
		}

		[ContextualDataRelay(KEY, typeof(BoosterActivatedEvent))]
		private object BoosterActivatedQuantity(BoosterActivatedEvent gameEvent)
		{
		    return gameEvent.count;
		}

		[ContextualDataRelay(KEY, typeof(ConsumableUsedEvent))]
		private object ConsumableConsumedQuantity(ConsumableUsedEvent gameEvent)
		{
			return gameEvent.count;
		}

		[ContextualDataRelay(KEY, typeof(VideoCompleteEvent))]
		private object VideoComplete(VideoCompleteEvent gameEvent)
		{
			// Coin rewards report no quantity here, since their size goes under "amount";
			// unlimited lives count as 1.
			if (gameEvent.Reward.name.Contains("coins"))
			{
				return null;
			}
            if (gameEvent.Reward.name.Contains("unlimited_lives"))
            {
                return 1;
            }
			return gameEvent.Reward.quantity;
		}
	}
}
