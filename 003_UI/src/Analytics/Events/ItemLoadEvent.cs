/*
 * Abstract base pairing an item name with a float time value.
 */
namespace Analytics.Events
{
	public abstract class ItemLoadEvent : GameEvent
	{
		public string item;
		public float time;

		public ItemLoadEvent(string item, float time)
		{
			this.item = item;
			this.time = time;
		}
	}
}
