/*
 * Shared service for device notifications: Android channel setup, delayed sending, cancelling, and
 * the push token.
 */
namespace Service {
    public interface NotificationsService : SharedService
    {
        void CreateAndroidDefaultChannel(string channelName);
        void SendNotification(string title, string message, long delay);
        void CancelNotifications();
        string GetPushNotificationsToken();
    }
}
