/*
 * Supplies config_id and config_val from a VolumeChangedEvent's id and value, each read directly
 * off the typed event.
 */
using Analytics.Events;

namespace Analytics.Data
{
	public class VolumeDataSource : BaseAnalyticsDataSource
	{
		private const string CONFIG_ID = "config_id";
		private const string CONFIG_VAL = "config_val";

		[DataProvider(CONFIG_ID)]
		private object ConfigID(VolumeChangedEvent gameEvent) { return gameEvent.id; }

		[DataProvider(CONFIG_VAL)]
		private object Volume(VolumeChangedEvent gameEvent) { return gameEvent.value; }
	}
}
