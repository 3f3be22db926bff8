/*
 * Placeholder back-end that stores nothing and reports completion at once, so listeners never
 * wait.
 */
namespace Notifier.Remote
{
	public sealed class NullRemoteNotifications : BaseRemoteNotifications
	{
		public NullRemoteNotifications() { }
		
		public override void Register()
		{
			NotifyCompleteRegistration();
		}
		
		public override void Unregister()
		{
			NotifyCompleteRegistration();
		}
	}
}
