/*
 * Wraps the Android back-end as a shared service: the stored preference picks the starting state,
 * and after GSInitializedEvent the user's notifications setting drives Enabled, which registers or
 * unregisters on a change.
 */
using System;
using UnityEngine;

namespace Notifier.Remote
{
	public sealed class RemoteNotificationsProxy : RemoteNotificationService, Service.SharedService
	{
		public const string PLAYER_PREF_KEY = "PushNotificationsEnabled";
		
		public event Action CompleteRegistration;
		
		public bool Enabled
		{
			get
			{
				return _instance.Enabled;
			}
			set
			{
				// True calls Register and false calls Unregister; the getter follows the back-end,
				// which turns true only after the plugin reports success.
				if (value != _instance.Enabled)
				{
					(value ? (Action)Register : Unregister)();
				}
			}
		}

		public bool Initialized
		{
			get; private set;
		}
		
		public string DeviceToken
		{
			get
			{
				return _instance.DeviceToken;
			}
		}
		
		private readonly BaseRemoteNotifications _instance;
		
		public RemoteNotificationsProxy()
		{
			_instance = new RemoteAndroidNotifications();
			
			if (_instance != null && !(_instance is NullRemoteNotifications))
			{
				_instance.CompleteRegistration += OnCompleteRegistration;
				// A missing key or a stored 1 gives Initialized false and Enabled true, so
				// registration starts; any other stored value, such as 0, gives Initialized true
				// and leaves it off.
				Initialized = PlayerPrefs.HasKey(PLAYER_PREF_KEY) && PlayerPrefs.GetInt(PLAYER_PREF_KEY, 1) != 0x1;
				Enabled = !Initialized;
				GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
			}
		}
		
		public void Register()
		{
			_instance.Register();
		}
		
		public void Unregister()
		{
			_instance.Unregister();
		}
		
		private void OnGSInitialized()
		{
			// The handler removes itself, so the listener is added only once.
			GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);
			GlobalState.User.notifications.AddListener(OnNotificationsChanged);
		}
		
		private void OnNotificationsChanged(Observable target)
		{
			Enabled = (target as State.Notifications).enabled;
		}
		
		private void OnCompleteRegistration()
		{
			Initialized = true;
			
			if (CompleteRegistration != null)
				CompleteRegistration();
		}
	}
}
