using System;

namespace Notifier.Remote
{
	/// <summary>
	/// Remote (push) notifications: Enabled registers or unregisters the device, CompleteRegistration fires when a
	/// registration attempt ends, and DeviceToken holds the token once registered.
	/// </summary>
	public interface RemoteNotificationService : Service.SharedService
	{
		event Action CompleteRegistration;

		bool Enabled { get; set; }

		bool Initialized { get; }

		string DeviceToken { get; }

		void Register();

		void Unregister();
	}
}
