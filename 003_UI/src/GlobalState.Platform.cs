/*
 * GlobalState's part for the platform services: Facebook and friends, the inbox, Google Play achievements, ads,
 * notifications and support.
 */
using Service;

public sealed partial class GlobalState
{
    /// <summary>
    /// Each accessor looks its service up by type on every read, through Instance. Only four of the
    /// services registered below get a static accessor in this part; the rest are fetched from the
    /// container by type.
    /// </summary>
    public static InboxService InboxService => Instance.Services.Get<InboxService>();
    public static HelpshiftService HelpshiftService => Instance.Services.Get<HelpshiftService>();
    public static Advertisements.AdvertisementService AdvertisementService => Instance.Services.Get<Advertisements.AdvertisementService>();
    public static UnityAdsService UnityAdsService => Instance.Services.Get<UnityAdsService>();

    /// <summary>
    /// Passes the name straight to gs.LoggerFactory. Unlike the accessors above, it does not touch
    /// Instance or the service container.
    /// </summary>
    public static gs.log.Logger GetLogger(string name)
    {
        return gs.LoggerFactory.GetLogger(name);
    }

    /// <summary>
    /// The inbox and the Facebook login handler are added as components of GlobalState's own
    /// GameObject, so they are destroyed along with it. The other platform services are plain
    /// objects held by the container.
    /// </summary>
    partial void RegisterPlatformServices()
    {
        this.services.SetInstance<FBService>(new Social.FacebookService());
        this.services.SetInstance<FBFriendService>(new Social.FacebookFriendService());
        this.services.SetInstance<InboxService>(this.gameObject.AddComponent<Social.Inbox.PlayerInbox>());
        // This handler is added as a component but never registered, so it cannot be looked up by
        // type through the container.
        this.gameObject.AddComponent<Social.UserFBLoginHandler>();
        this.services.SetInstance<GooglePlayGameServices>(new Social.GooglePlayAchievements());
        this.services.SetInstance<Advertisements.AdvertisementService>(new Advertisements.IronSourceAdvertisementService());
        this.services.SetInstance<UnityAdsService>(new UnityAds.UnityAdsController());
        this.services.SetInstance<NotificationsService>(new Notification.NotificationsManager());
        this.services.SetInstance<Notifier.Remote.RemoteNotificationService>(new Notifier.Remote.RemoteNotificationsProxy());
        this.services.SetInstance<HelpshiftService>(new Helpshift.HelpshiftSupport());
    }
}
