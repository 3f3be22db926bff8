/*
 * Abstract base holding the popup name shared by the popup show and click events.
 */
namespace Analytics.Events
{
	public abstract class AppPopupEvent : GameEvent
	{
		public string PopupName { get; protected set; }

		public AppPopupEvent(string popupName)
		{
			PopupName = popupName;
		}
	}
}
