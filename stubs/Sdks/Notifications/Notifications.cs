// Stand-in for the local/remote notifications plugin (notifications.api): scheduled notifications are kept in a list; the push token is a local one.
using System;
using System.Collections.Generic;

namespace notifications.api
{
    public class NotificationWrapper
    {
        public NotificationWrapper(string title, string message, DateTime fireDate)
        {
            this.Title = title;
            this.Message = message;
            this.FireDate = fireDate;
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public DateTime FireDate { get; private set; }
    }

    public class ChannelInformation
    {
        public string Id;
        public string Name;
        public string Description;
    }

    public class NotificationInfo
    {
        public string Title;
        public string Message;
    }

    public class AndroidNotificationChannels
    {
        public readonly List<ChannelInformation> Channels = new List<ChannelInformation>();

        public void CreateDefaultChannel(string channelName, string channelDescription = null)
        {
            this.Channels.Add(new ChannelInformation { Id = "default", Name = channelName, Description = channelDescription });
        }
    }

    public class Notifications
    {
        /// <summary>Every notification still scheduled, across all plugin instances.</summary>
        public static readonly List<NotificationWrapper> Scheduled = new List<NotificationWrapper>();

        private readonly string pushToken;

        public Notifications(int smallIconId, Action<NotificationInfo> onOpened)
        {
            this.AndroidService = new AndroidNotificationChannels();
            this.pushToken = "local-push-token";
        }

        public AndroidNotificationChannels AndroidService { get; private set; }

        public void RegisterForRemoteNotifications(Action<string> registeredCallback)
        {
            if (registeredCallback != null)
            {
                registeredCallback(this.pushToken);
            }
        }

        public string GetPushToken()
        {
            return this.pushToken;
        }

        public int SendNotification(NotificationWrapper wrapper)
        {
            Scheduled.Add(wrapper);
            return Scheduled.Count;
        }

        public void CancelAllLocalNotifications()
        {
            Scheduled.Clear();
        }
    }
}
