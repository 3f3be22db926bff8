/*
 * Carries a named duration; TimeSpanTracker fills timeSpan with a stopwatch's elapsed
 * milliseconds.
 */
namespace Analytics.Events
{
	public sealed class LoadingTimesTrackingEvent : GameEvent
	{
		public readonly string item;
		public readonly long timeSpan;

		public LoadingTimesTrackingEvent(string item, long timeSpan)
		{
			this.item = item;
			this.timeSpan = timeSpan;
		}
	}
}
