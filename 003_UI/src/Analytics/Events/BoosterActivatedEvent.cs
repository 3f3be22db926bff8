/*
 * Carries an activated booster's name, type and count; count defaults to 1 when the caller omits
 * it.
 */
using Boosters = Model.Boosters;

namespace Analytics.Events
{
	public sealed class BoosterActivatedEvent : GameEvent
	{
		public string name;
		public Boosters.BoosterType type;
		public int count;

		public BoosterActivatedEvent(string name, Boosters.BoosterType type, int count = 1)
		{
			this.name = name;
			this.type = type;
			this.count = count;
		}
	}
}
