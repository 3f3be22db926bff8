/*
 * Declares local and remote notification calls. Both send methods return an int,
 * CancelNotification takes an int id, and remote registration reports a string through its
 * callback.
 */
namespace notifications.api.service
{
  public interface INotificationService
  {
    int SendNotification(NotificationWrapper wrapper);

    int SendRepeatingNotification(NotificationWrapper wrapper, RepeatInterval repeatInterval);

    void CancelNotification(int id);

    void ClearNotifications();

    void CancelAllLocalNotifications();

    NotificationInfo GetNotificationInfo();

    void RegisterForRemoteNotifications(System.Action<string> registeredCallback);

    void UnregisterForRemoteNotifications();

    string GetPushToken();
  }
}
