namespace Analytics.Events
{
	/// <summary>
	/// A sound setting was switched: id names the setting, value is "1" for on and "0" for off.
	/// </summary>
	public class VolumeChangedEvent : GameEvent
	{
		public readonly string id;
		public readonly string value;

		public VolumeChangedEvent(string id, string value)
		{
			this.id = id;
			this.value = value;
		}
	}
}
