/*
 * Supplies event_id for task started and progress events. Quests, collections and live events
 * report fixed category strings, with collection sets and items sharing one, while PVP reports the
 * current PVP event's ID.
 */
namespace Analytics.Data
{
	using Analytics.Events;

	public sealed class EventIDContextualDataSource : BaseTaskContextualDataSource
	{
		private const string EVENT_ID = "event_id";
		private const string QUEST_KEY = "quest";
		private const string COLLECTIONS_KEY = "collection";
		private const string LIVE_EVENT_KEY = "event";

		[DataProvider(EVENT_ID)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		/// <summary>
		/// Both relay attributes stack, so this override is registered for each event type. It
		/// exists to carry them, since the base GetTaskData has no attributes.
		/// </summary>
		[ContextualDataRelay(EVENT_ID, typeof(TaskStartedEvent))]
		[ContextualDataRelay(EVENT_ID, typeof(TaskProgressEvent))]
		protected override object GetTaskData(BaseTaskEvent gameEvent)
		{
			return base.GetTaskData(gameEvent);
		}

		protected override object GetQuestData(BaseTaskEvent gameEvent)
		{
			return QUEST_KEY;
		}

		protected override object GetCollectionSetData(BaseTaskEvent gameEvent)
		{
			return COLLECTIONS_KEY;
		}

		protected override object GetCollectionItemData(BaseTaskEvent gameEvent)
		{
			return COLLECTIONS_KEY;
		}

		protected override object GetLiveEventData(BaseTaskEvent gameEvent)
		{
			return LIVE_EVENT_KEY;
		}

		protected override object GetPVPData(BaseTaskEvent gameEvent)
		{
			return GlobalState.PVPService.EventID;
		}
	}
}
