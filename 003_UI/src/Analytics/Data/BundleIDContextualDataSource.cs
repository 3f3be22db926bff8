/*
 * Supplies bundle_id. The GameEvent relay is the fallback for every event type without its own
 * relay and reports the application identifier. Purchases, item buys and bonuses report the
 * event's own bundle ID, and video completions report the ad placement.
 */
namespace Analytics.Data
{
	using Advertisements.Events;
	using Analytics.Events;
	using Store;
	using UnityEngine;

	public sealed class BundleIDContextualDataSource : ContextualDataSource
	{
		private const string KEY = "bundle_id";

		[DataProvider(KEY)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		[ContextualDataRelay(KEY, typeof(GameEvent))]
		private object AppBundleID(GameEvent gameEvent)
		{
			return Application.identifier;
		}

		[ContextualDataRelay(KEY, typeof(PurchaseSuccessEvent))]
		private object PurchaseBundleID(PurchaseSuccessEvent gameEvent)
		{
			return gameEvent.storeItem.bundleID ?? string.Empty;
		}

		[ContextualDataRelay(KEY, typeof(GameItemBuyEvent), typeof(BonusReceivedEvent))]
		private object GameItemBuyEvent(BundleIDEvent gameEvent)
		{
		    // Null and empty bundle IDs both become an empty string, so this relay never returns
		    // null.
		    string returnStr = string.Empty;
            if (!string.IsNullOrEmpty(gameEvent.BundleID))
            {
                returnStr = gameEvent.BundleID;
            }
		    return returnStr;
		}

		[ContextualDataRelay(KEY, typeof(VideoCompleteEvent))]
		private object VideoComplete(VideoCompleteEvent gameEvent)
		{
			return gameEvent.Placement;
		}
	}
}
