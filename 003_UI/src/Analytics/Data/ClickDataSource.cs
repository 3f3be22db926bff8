/*
 * Registers click_cd directly on BaseAnalyticsDataSource, returning the click name of the
 * AppPopupClickedEvent it is invoked with.
 */
using Analytics.Events;
namespace Analytics.Data
{
	public sealed class ClickDataSource : BaseAnalyticsDataSource
	{
		private const string KEY = "click_cd";

		[DataProvider(KEY)]
		private object GetData(AppPopupClickedEvent gameEvent)
		{
			return gameEvent.ClickName;
		}
	}
}
