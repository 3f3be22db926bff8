/*
 * Supplies level_cd. Item load start and end events report their time, and every other event type
 * falls back to the user's highest level reached.
 */
namespace Analytics.Data
{
	using Analytics.Events;

	public sealed class LevelCDContextualDataSource : ContextualDataSource
	{
		private const string KEY = "level_cd";

		[DataProvider(KEY)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		[ContextualDataRelay(KEY, typeof(GameEvent))]
		private object MaxLevel(GameEvent gameEvent)
		{
			return GlobalState.User.maxLevel;
		}

		[ContextualDataRelay(KEY, typeof(ItemLoadStartEvent), typeof(ItemLoadEndEvent))]
		private object ItemLoadTime(ItemLoadEvent gameEvent)
		{
			return gameEvent.time;
		}
	}
}
