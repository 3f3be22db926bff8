/*
 * Carries a popup click: the popup name from the base class, the click name, and an optional task
 * ID and SKU that default to null. SKUDataSource reads SKU.
 */
using Questing;

namespace Analytics.Events
{
	public sealed class AppPopupClickedEvent : AppPopupEvent, TaskIDEvent
	{
		public string ClickName { get; private set; }
		public string TaskID { get; private set; }
		public string SKU { get; private set; }

		public AppPopupClickedEvent(string popupName, string clickName, string taskID = null, string sku = null) : base(popupName)
		{
			ClickName = clickName;
			TaskID = taskID;
			SKU = sku;
		}
	}
}
