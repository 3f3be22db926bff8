/*
 * Carries a received bonus item and amount, plus bundle and task IDs that default to null and are
 * exposed through BundleIDEvent and TaskIDEvent.
 */
using gs;

namespace Analytics.Events
{
	public sealed class BonusReceivedEvent : GameEvent, TaskIDEvent, BundleIDEvent
	{
		public readonly string item;
		public readonly int amount;

		public string TaskID { get; private set; }
		public string BundleID { get; private set; }

		public BonusReceivedEvent(string item, int amount, string bundleID = null, string taskID = null)
		{
			this.item = item;
			this.amount = amount;
			BundleID = bundleID;
			TaskID = taskID;
		}
	}
}
