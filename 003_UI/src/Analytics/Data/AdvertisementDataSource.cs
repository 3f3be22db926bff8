/*
 * Supplies advertisement analytics values. ad_network and duration come from the registered
 * AdvertisementService. item_type comes from any ItemTypeEvent, and response and completion come
 * from the matching event fields.
 */
using Advertisements;
using Advertisements.Events;
using Rewards;
using gs;

namespace Analytics.Data
{
	/// <summary>
	/// Data source for all advertisement data.
	/// </summary>
	public sealed class AdvertisementDataSource : BaseAnalyticsDataSource
	{
        [DataProvider("ad_network")]
        private object AdNetwork(AdvertisementAnalyticsEvent gameEvent)
		{
            // The name of whichever AdvertisementService is registered, for example "IronSource".
            return Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<AdvertisementService>().Name;
		}

		[DataProvider("item_type")]
		private object ItemType(ItemTypeEvent gameEvent)
		{
			return gameEvent.ItemType;
		}

        [DataProvider("response")]
        private object Response(SDKRequestResponseEvent gameEvent)
        {
            return gameEvent.Response;
        }

        [DataProvider("duration")]
        private object Duration(AdvertisementAnalyticsEvent gameEvent)
        {
            // Read from the service, not the event, so the value is the duration of the most
            // recently measured ad viewing.
            return Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<AdvertisementService>().LastDuration;
        }

        [DataProvider("completion")]
        private object Completion(VideoCompleteEvent gameEvent)
        {
            return gameEvent.Completion;
        }
	}
}
