/*
 * Popup-shown event carrying only the popup name held by AppPopupEvent.
 */
namespace Analytics.Events
{
	public sealed class AppPopupShowedEvent : AppPopupEvent
	{
		public AppPopupShowedEvent(string popupName) : base(popupName) {}
	}
}
