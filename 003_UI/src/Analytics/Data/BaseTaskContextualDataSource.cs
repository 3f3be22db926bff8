/*
 * Base for values that depend on which kind of task an event concerns. GetTaskData looks up the
 * event's taskType in a map from five task kinds to the abstract per-kind methods, so a subclass
 * supplies only those methods and a relay-tagged GetTaskData override. A task type missing from
 * the map throws KeyNotFoundException.
 */
namespace Analytics.Data
{
	using System;
	using System.Collections.Generic;
	using Analytics.Events;

	public abstract class BaseTaskContextualDataSource : ContextualDataSource
	{
		private Dictionary<TaskType, Func<BaseTaskEvent, object>> taskFunctionMap;

		protected abstract object GetQuestData(BaseTaskEvent gameEvent);
		protected abstract object GetCollectionSetData(BaseTaskEvent gameEvent);
		protected abstract object GetCollectionItemData(BaseTaskEvent gameEvent);
		protected abstract object GetLiveEventData(BaseTaskEvent gameEvent);
		protected abstract object GetPVPData(BaseTaskEvent gameEvent);

		protected Dictionary<TaskType, Func<BaseTaskEvent, object>> TaskFunctionMap
		{
			// The map is built on first access, and CreateTaskFunctionMap stores it in the field
			// so later reads reuse it.
			get { return taskFunctionMap ?? CreateTaskFunctionMap(); }
		}

		protected virtual object GetTaskData(BaseTaskEvent gameEvent)
		{
			return TaskFunctionMap[gameEvent.taskType](gameEvent);
		}

		protected LiveEvents.LiveEvent GetLiveEvent(string taskID)
		{
			// Live events are keyed by the part of the task ID before the first hyphen, so
			// summer-2 looks up summer. An ID without a hyphen is used whole.
			return GlobalState.LiveEventService.Events[taskID.Split('-')[0]];
		}

		private Dictionary<TaskType, Func<BaseTaskEvent, object>> CreateTaskFunctionMap()
		{
			taskFunctionMap = new Dictionary<TaskType, Func<BaseTaskEvent, object>>
			{
				{TaskType.Quest, GetQuestData},
				{TaskType.CollectionSet, GetCollectionSetData},
				{TaskType.CollectionItem, GetCollectionItemData},
				{TaskType.LiveEvent, GetLiveEventData},
				{TaskType.PVP, GetPVPData}
			};
			return taskFunctionMap;
		}
	}
}
