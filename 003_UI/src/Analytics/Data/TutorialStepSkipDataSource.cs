
namespace Analytics.Data
{
	public sealed class TutorialStepSkipDataSource : BaseAnalyticsDataSource
	{
		private const string KEY = "step_num";

		/// <summary>
		/// Reports the tutorial service's current step at the moment the value is requested, not a
		/// value carried by the event.
		/// </summary>
		[DataProvider(KEY)]
		private object GetData(GameEvent gameEvent) { return GlobalState.TutorialService.TutorialStep; }
	}
}
