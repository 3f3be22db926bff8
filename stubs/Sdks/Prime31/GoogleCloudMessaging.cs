// Stand-in for the Prime31 Google Cloud Messaging plugin: registration answers at once with a local token; a test may raise a received push.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleCloudMessagingManager
    {
        public static event Action<string> registrationSucceededEvent;
        public static event Action<string> registrationFailedEvent;
        public static event Action<string> unregistrationFailedEvent;
        public static event Action<Dictionary<string, object>> notificationReceivedEvent;

        internal static void Succeeded(string token)
        {
            if (registrationSucceededEvent != null)
            {
                registrationSucceededEvent(token);
            }
        }

        /// <summary>Raises a received push, as when the player opens one.</summary>
        public static void ReceiveNotification(Dictionary<string, object> data)
        {
            if (notificationReceivedEvent != null)
            {
                notificationReceivedEvent(data);
            }
        }
    }

    public static class GoogleCloudMessaging
    {
        public static bool Registered { get; private set; }

        public static void register(string senderId)
        {
            Registered = true;
            GoogleCloudMessagingManager.Succeeded("gcm-local-token");
        }

        public static void unRegister()
        {
            Registered = false;
        }

        public static void cancelAll()
        {
        }
    }
}
