/*
 * Supplies item_id for many event types, each relay reading the item or name field its event
 * carries. Power-ups build an ID from their type, and advertisement events translate their
 * placement into an item ID through the advertisement service. Event types without a relay yield
 * null.
 */
namespace Analytics.Data
{
	using Advertisements.Events;
	using Analytics.Events;
	using FTUE;

	public sealed class ItemIDContextualDataSource : ContextualDataSource
	{
		private const string KEY = "item_id";

		[DataProvider(KEY)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		/// <summary>
		/// One method serves both load events through the ItemLoadEvent parameter, which must
		/// accept each registered type.
		/// </summary>
		[ContextualDataRelay(KEY, typeof(ItemLoadStartEvent))]
		[ContextualDataRelay(KEY, typeof(ItemLoadEndEvent))]
		private object ItemLoadItem(ItemLoadEvent gameEvent)
		{
			return gameEvent.item;
		}

		[ContextualDataRelay(KEY, typeof(GameItemBuyEvent))]
		private object GameBuyItemID(GameItemBuyEvent gameEvent)
		{
			return gameEvent.item;
		}

        [ContextualDataRelay(KEY, typeof(LoadingTimesTrackingEvent))]
        private object LoadingTimesItemID(LoadingTimesTrackingEvent gameEvent)
        {
            return gameEvent.item;
        }

		[ContextualDataRelay(KEY, typeof(BonusReceivedEvent))]
		private object BonusItemID(BonusReceivedEvent gameEvent)
		{
			return gameEvent.item;
		}

		[ContextualDataRelay(KEY, typeof(BoosterActivatedEvent))]
		private object BoosterActivatedItemID(BoosterActivatedEvent gameEvent)
		{
			return gameEvent.name;
		}

		[ContextualDataRelay(KEY, typeof(ConsumableUsedEvent))]
		private object ConsumableConsumedItemID(ConsumableUsedEvent gameEvent)
		{
			return gameEvent.name;
		}

		[ContextualDataRelay(KEY, typeof(PowerUpFilledEvent))]
		private object PowerUpItemID(PowerUpFilledEvent gameEvent)
		{
			// The ID uses the lowercased type name and adds a coins_ prefix when the fill came
			// from a purchase, giving coins_<type>_power.
			string format = gameEvent.fromPurchase ? "coins_{0}_power" : "{0}_power";
			return string.Format(format, gameEvent.type.ToString().ToLower());
		}

		[ContextualDataRelay(KEY, typeof(AppItemClickedEvent))]
		private object AppItemClickedID(AppItemClickedEvent gameEvent)
		{
			return gameEvent.item;
		}

		[ContextualDataRelay(KEY, typeof(SDKRequestEvent))]
        [ContextualDataRelay(KEY, typeof(SDKRequestResponseEvent))]
		[ContextualDataRelay(KEY, typeof(ShowPlacementEvent))]
        [ContextualDataRelay(KEY, typeof(DisplayAdvertisementEvent))]
        [ContextualDataRelay(KEY, typeof(VideoLoadedEvent))]
		private object AdvertisementPlacementID(AdvertisementAnalyticsEvent gameEvent)
		{
			// The advertisement service is fetched from the GlobalState singleton's service
			// container on every call, and that service maps the placement to an item ID.
			return Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<Advertisements.AdvertisementService>().GetItemID(gameEvent.Placement);
		}

		[ContextualDataRelay(KEY, typeof(VideoCompleteEvent))]
		private object VideoBonusItemID(VideoCompleteEvent gameEvent)
		{
		    return gameEvent.Reward.name;
		}
	}
}
