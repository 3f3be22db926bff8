/*
 * Carries a used consumable's name and count, which defaults to 1.
 */
namespace Analytics.Events
{
	public class ConsumableUsedEvent : GameEvent
	{
		public string name;
		public int count;

		public ConsumableUsedEvent(string name, int count = 1)
		{
			this.name = name;
			this.count = count;
		}
	}
}
