/*
 * Carries the name of a clicked item in a public mutable field.
 */
namespace Analytics.Events
{
	public sealed class AppItemClickedEvent : GameEvent
	{
		public string item;

		public AppItemClickedEvent(string item)
		{
			this.item = item;
		}
	}
}
