/*
 * Carries a task ID, a task type and an optional rating. The two-argument constructor leaves
 * rating at its type's default, and the three-argument constructor chains to it first.
 */
using Questing;

namespace Analytics.Events
{
	public class BaseTaskEvent : GameEvent, TaskIDEvent
	{
		public string TaskID { get; private set; }
		public readonly TaskType taskType;
		public readonly QuestRatingType rating;

		public BaseTaskEvent(string taskID, TaskType taskType, QuestRatingType rating) : this(taskID, taskType)
		{
			this.rating = rating;
		}

		public BaseTaskEvent(string taskID, TaskType taskType)
		{
			TaskID = taskID;
			this.taskType = taskType;
		}
	}
}
