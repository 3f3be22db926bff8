/*
 * Event with no data, signalling that the player has logged out.
 */
namespace Social
{
	public class FBLogoutEvent : GameEvent
	{
		public FBLogoutEvent()
		{
		}
	}
}
