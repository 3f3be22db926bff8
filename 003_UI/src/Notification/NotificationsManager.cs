/*
 * Wraps a Notifications client behind the notifications service interfaces. The constructor
 * creates the client and registers for remote notifications, logging the push token when it
 * arrives. The other methods forward to the client for token lookup, Android default channel
 * creation, scheduling, and cancelling local notifications.
 */
using System;
using UnityEngine;
using notifications.api;
using Service;

namespace Notification
{
  public sealed class NotificationsManager : NotificationsService, SharedService
  {
    private Notifications notifications;

    public NotificationsManager()
    {
      this.notifications = new Notifications(int.Parse("3024"), null);
      this.notifications.RegisterForRemoteNotifications((pushToken) =>
      {
        Debug.Log("PUSH TOKEN (Use to test push notifications): " + pushToken);
      }); 
    }

    public string GetPushNotificationsToken()
    {
      return this.notifications.GetPushToken();
    }

    public void CreateAndroidDefaultChannel(string channelName)
    {
      this.notifications.AndroidService.CreateDefaultChannel(channelName, null);
    }
    
    public void SendNotification(string title, string message, long delay)
    {
        // delay is in seconds from the local time now; for example 3600 schedules the notification
        // one hour ahead.
        var notification = new NotificationWrapper(title, message, DateTime.Now.AddSeconds(delay));
        this.notifications.SendNotification(notification);
    }

    public void CancelNotifications()
    {
      this.notifications.CancelAllLocalNotifications();
    }
  }
}
