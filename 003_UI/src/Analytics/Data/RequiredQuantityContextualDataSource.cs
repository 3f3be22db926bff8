/*
 * Supplies task_req_qty, the target a task counts toward, for task progress and started events.
 * These targets match the denominators CompletionRateContextualDataSource divides by. PVP has no
 * target and reports null.
 */
namespace Analytics.Data
{
	using System.Linq;
	using Analytics.Events;

	public sealed class RequiredQuantityContextualDataSource : BaseTaskContextualDataSource
	{
		private const string TASK_REQUIREMENT_QUANTITY = "task_req_qty";

		[DataProvider(TASK_REQUIREMENT_QUANTITY)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		[ContextualDataRelay(TASK_REQUIREMENT_QUANTITY, typeof(TaskProgressEvent), typeof(TaskStartedEvent))]
		protected override object GetTaskData(BaseTaskEvent gameEvent)
		{
			return base.GetTaskData(gameEvent);
		}

		protected override object GetQuestData(BaseTaskEvent gameEvent)
		{
			return GlobalState.QuestService.Quests[gameEvent.rating].Target;
		}

		protected override object GetCollectionSetData(BaseTaskEvent gameEvent)
		{
			Service.CollectablesService collectables = GlobalState.Collectables;
			// A set's requirement is the sum of its items' targets, so items needing 3 and 2 give
			// 5.
			return collectables.GetSetInfo(gameEvent.TaskID).Items.Sum(item => item.TargetQuantity);
		}

		protected override object GetLiveEventData(BaseTaskEvent gameEvent)
		{
		    var liveEvent = GetLiveEvent(gameEvent.TaskID);
            // Side content counts thresholds, while other live events use the amount of the
            // current threshold.
            return (liveEvent.Definition.type == Questing.QuestType.SideContent)
                ? liveEvent.Thresholds.Count
                : liveEvent.GetCurrentThreshold().amount;
		}

		protected override object GetCollectionItemData(BaseTaskEvent gameEvent)
		{
			return GlobalState.Collectables.GetItemInfo(gameEvent.TaskID).TargetQuantity;
		}

		protected override object GetPVPData(BaseTaskEvent gameEvent)
		{
			return null;
		}
	}
}
