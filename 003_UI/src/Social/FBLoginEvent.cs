/*
 * Event carrying a login outcome; Success is true only for FBEventType.Success.
 */
namespace Social
{
	public class FBLoginEvent : GameEvent
	{
		public FBEventType type;

		public FBLoginEvent( FBEventType result )
		{
			type = result;
		}

		public bool Success { get { return type == FBEventType.Success; } }
	}
}
