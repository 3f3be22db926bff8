/*
 * Supplies the product_sku analytics value from the SKU carried by a popup click event.
 */
using Analytics.Events;

namespace Analytics.Data
{
	public class SKUDataSource : BaseAnalyticsDataSource
	{
		private const string KEY = "product_sku";

		[DataProvider(KEY)]
		private object GetData(AppPopupClickedEvent gameEvent) { return gameEvent.SKU; }
	}
}
