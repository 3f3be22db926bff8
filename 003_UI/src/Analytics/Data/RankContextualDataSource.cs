/*
 * Supplies rank for task progress and started events. Only PVP tasks have a value, the player's
 * position in the current PVP event; every other task kind reports null.
 */
namespace Analytics.Data
{
	using Analytics.Events;

	public sealed class RankContextualDataSource : BaseTaskContextualDataSource
	{
		private const string RANK = "rank";

		[DataProvider(RANK)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		/// <summary>
		/// This override exists to carry the relay attribute, which lists both event types in one
		/// attribute instead of stacking two.
		/// </summary>
		[ContextualDataRelay(RANK, typeof(TaskProgressEvent), typeof(TaskStartedEvent))]
		protected override object GetTaskData(BaseTaskEvent gameEvent)
		{
			return base.GetTaskData(gameEvent);
		}

		protected override object GetQuestData(BaseTaskEvent gameEvent)
		{
			return null;
		}

		protected override object GetCollectionSetData(BaseTaskEvent gameEvent)
		{
			return null;
		}

		protected override object GetCollectionItemData(BaseTaskEvent gameEvent)
		{
			return null;
		}

		protected override object GetLiveEventData(BaseTaskEvent gameEvent)
		{
			return null;
		}

		protected override object GetPVPData(BaseTaskEvent gameEvent)
		{
			return GlobalState.PVPService.User.Position;
		}
	}
}
