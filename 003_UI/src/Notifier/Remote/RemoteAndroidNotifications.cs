/*
 * Android back-end over the Prime31 GCM plugin: the constructor subscribes to plugin events,
 * Register requests a token, the success callback stores it and sets Enabled, and opened pushes
 * are reported to the tracking URL.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Notifier.Remote
{
	public sealed class RemoteAndroidNotifications : BaseRemoteNotifications
	{
		private const string KEY = "YOUR_GCM_SENDER_ID";
		
		public RemoteAndroidNotifications()
		{

			Prime31.GoogleCloudMessagingManager.registrationSucceededEvent += OnRegistrationSucceeded;
			Prime31.GoogleCloudMessagingManager.registrationFailedEvent += OnRegistrationFailed;
			Prime31.GoogleCloudMessagingManager.unregistrationFailedEvent += OnUnregistrationFailed;
			Prime31.GoogleCloudMessagingManager.notificationReceivedEvent += this.OnNotificationReceivedEvent;
		}

		public override void Register()
		{
			// Enabled turns true only in the success callback, so a call while registered does
			// nothing.
			if (!Enabled)
				Prime31.GoogleCloudMessaging.register(KEY);
		}
		
		public override void Unregister()
		{
			if (Enabled)
			{
				// State is cleared before the plugin call, and a failed unregistration only logs,
				// so Enabled stays false.
				Enabled = false;
				DeviceToken = null;
				Prime31.GoogleCloudMessaging.unRegister();
				Prime31.GoogleCloudMessaging.cancelAll();
			}
		}
		
		private void OnRegistrationSucceeded(string registrationID)
		{
				Enabled = true;
				DeviceToken = registrationID;
				
				NotifyCompleteRegistration();
		}
		
		private void OnRegistrationFailed(string error)
		{
			Debug.LogWarningFormat("Error while registering: {0}", error);
						// Completion is still raised so listeners stop waiting; Enabled and
						// DeviceToken keep their previous values.
						NotifyCompleteRegistration();
		}
		
		private void OnUnregistrationFailed(string error)
		{
			Debug.LogWarningFormat("Error while unregistering: {0}", error);
		}

		private void OnNotificationReceivedEvent(Dictionary<string, object> dict)
		{
			string URL;
			
			URL = "http://tracking.example/save_pushes.php";
			URL += "?appid=YOUR_APP_ID";
			// A missing or null pushid gives an empty value; pushid 42 gives &pushid=42.
			URL += "&pushid="		+ this.GetValue(dict, "pushid", string.Empty).ToString();
			URL += "&uid="			+ SystemInfo.deviceUniqueIdentifier;
			URL += "&event_cd=OPEN_PUSH";
						
			this.FireAndForgetWWW(URL);

		}
	}
}
