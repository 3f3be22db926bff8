/*
 * Passes the item and time unchanged to ItemLoadEvent, adding no members of its own.
 */
namespace Analytics.Events
{
	public class ItemLoadStartEvent : ItemLoadEvent
	{
		public ItemLoadStartEvent(string item, float time) : base(item, time)
		{
		}
	}
}
