/*
 * Passes the task ID, the task type and, through the second constructor, a quest rating unchanged
 * to BaseTaskEvent.
 */
using Questing;

namespace Analytics.Events
{
	public class TaskProgressEvent : BaseTaskEvent
	{
		public TaskProgressEvent(string taskID, TaskType taskType) : base(taskID, taskType)
		{
		}

		public TaskProgressEvent(string taskID, TaskType taskType, QuestRatingType rating) : base(taskID, taskType, rating)
		{
		}
	}
}
