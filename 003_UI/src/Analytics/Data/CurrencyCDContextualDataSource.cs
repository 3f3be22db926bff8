/*
 * Supplies currency_cd. Item buys give their currency, purchases always give coins, gifts give
 * their gift ID, and video rewards give their name only when it contains coins. No GameEvent
 * fallback exists, so other event types yield null.
 */
namespace Analytics.Data
{
	using System.Linq;
	using Advertisements.Events;
	using Analytics.Events;
	using Store;

	public sealed class CurrencyCDContextualDataSource : ContextualDataSource
	{
		private const string KEY = "currency_cd";

		[DataProvider(KEY)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		[ContextualDataRelay(KEY, typeof(GameItemBuyEvent))]
		private object GameItemCurrency(GameItemBuyEvent gameEvent)
		{
			return gameEvent.currency;
		}

		[ContextualDataRelay(KEY, typeof(BonusReceivedEvent))]
		private object BonusCurrency(BonusReceivedEvent gameEvent)
		{
			// Picks the first valid currency whose text appears in the bonus item name, or null
			// when none does.
			return StringConstants.Currencies.ValidCurrencies.FirstOrDefault(gameEvent.item.Contains);
		}

		[ContextualDataRelay(KEY, typeof(PurchaseSuccessEvent))]
		private object PurchaseCurrency(PurchaseSuccessEvent gameEvent)
		{
			return "coins";
		}

		/// <summary>
		/// Registered for SocialAskGiftEvent but declared with a SocialGiftEvent parameter, so the
		/// ask event must be assignable to that type for the reflective call.
		/// </summary>
		[ContextualDataRelay(KEY, typeof(SocialAskGiftEvent))]
		private object AskGiftType(SocialGiftEvent gameEvent)
		{
			return gameEvent.giftID;
		}

        [ContextualDataRelay(KEY, typeof(GiftReceivedEvent))]
        private object AskGiftType(GiftReceivedEvent gameEvent)
        {
            return gameEvent.giftID;
        }

		[ContextualDataRelay(KEY, typeof(VideoCompleteEvent))]
		private object VideoComplete(VideoCompleteEvent gameEvent)
		{
			if (gameEvent.Reward.name.Contains("coins"))
			{
				return gameEvent.Reward.name;
			}
			return null;
		}
	}
}
