/*
 * Event raised when a social login starts, flagging automatic logins.
 */
namespace Social
{
	public class FBLoginBeginEvent : GameEvent
	{
		public readonly bool isAutoLogin;

		public FBLoginBeginEvent( bool isAuto = false )
		{
			this.isAutoLogin = isAuto;
		}
	}
}
