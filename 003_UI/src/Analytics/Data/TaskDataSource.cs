
namespace Analytics.Data
{
	public class TaskDataSource : BaseAnalyticsDataSource
	{
		private const string TEAM_ID = "team_id";
		private const string TASK_ASSIG_QUANTITY = "task_assig_qty";
		private const string HELP_IND = "help_ind";

		/// <summary>
		/// The stacked attributes register this one method under all three keys, so each key
		/// receives the same returned value for a given event.
		/// </summary>
		[DataProvider(TEAM_ID)]
		[DataProvider(HELP_IND)]
		[DataProvider(TASK_ASSIG_QUANTITY)]
		private object TeamID(GameEvent gameEvent) { return null; }
	}
}
