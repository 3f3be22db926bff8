/*
 * Carries an item purchase: item, currency, amount, quantity, and optional level, bundle and task
 * IDs. The bundle and task IDs are exposed through BundleIDEvent and TaskIDEvent.
 */
using gs;

namespace Analytics.Events
{
	public sealed class GameItemBuyEvent : GameEvent, TaskIDEvent, BundleIDEvent
	{
		/// <summary>
		/// Default for levelID when the caller passes none; check for it before treating levelID as
		/// a real level number.
		/// </summary>
		public const int NO_LEVEL_INCLUDED = -1;
		public readonly string item;
		public readonly string currency;
		public readonly int amount;
		public readonly int quantity;
		public readonly int levelID;

		public string TaskID { get; private set; }
		public string BundleID { get; private set; }

		public GameItemBuyEvent(string item, string currency, int amount, int quantity, int levelID = NO_LEVEL_INCLUDED, string bundleID = null, string taskID = null)
		{
			this.item = item;
			this.currency = currency;
			this.amount = amount;
			this.quantity = quantity;
			this.levelID = levelID;
			BundleID = bundleID;
			TaskID = taskID;
		}
	}
}
