/*
 * Declares management of notification channel groups and a default channel whose description
 * parameter is optional and defaults to null.
 */
namespace notifications.api.service
{
  public interface IAndroidService
  {
    void CreateChannelGroup(ChannelInformation channel);

    void DeleteChannelGroup(string channelId);

    void CreateDefaultChannel(string channelName, string channelDescription = null);

    ChannelInformation[] GetNotificationChannels();
  }
}
