/*
 * Passes the item and time unchanged to ItemLoadEvent; only its type sets it apart.
 */
namespace Analytics.Events
{
	public class ItemLoadEndEvent : ItemLoadEvent
	{
		public ItemLoadEndEvent(string item, float time) : base(item, time)
		{
		}
	}
}
