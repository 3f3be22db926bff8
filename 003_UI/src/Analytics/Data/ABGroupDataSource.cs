/*
 * Supplies group_id and test_id analytics values from ABGroupEvent fields through
 * DataProvider-attributed methods.
 */
using Advertisements;
using Advertisements.Events;
using Analytics.Events;
using Rewards;

namespace Analytics.Data
{
	/// <summary>
	/// A/B group data.
	/// </summary>
	public class ABGroupDataSource : BaseAnalyticsDataSource
	{
		private const string GROUP_ID = "group_id";
		private const string TEST_ID = "test_id";

		/// <summary>
		/// The method named GiftID provides group_id from the event's GroupID.
		/// </summary>
		[DataProvider(GROUP_ID)]
		private object GiftID(ABGroupEvent gameEvent)
		{
			return gameEvent.GroupID;
		}

		[DataProvider(TEST_ID)]
		private object TestID(ABGroupEvent gameEvent)
		{
			return gameEvent.TestID;
		}
	}
}
