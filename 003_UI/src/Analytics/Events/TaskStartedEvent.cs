/*
 * Like TaskProgressEvent, passes the task ID, the task type and an optional rating straight to
 * BaseTaskEvent.
 */
using Questing;

namespace Analytics.Events
{
	public class TaskStartedEvent : BaseTaskEvent
	{
		public TaskStartedEvent(string taskID, TaskType taskType) : base(taskID, taskType)
		{
		}

		public TaskStartedEvent(string taskID, TaskType taskType, QuestRatingType rating) : base(taskID, taskType, rating)
		{
		}
	}
}
