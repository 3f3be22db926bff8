namespace Advertisements.Events
{
    /// <summary>
    /// Event to log that an advertisement has been presented to a player.
    /// </summary>
    public sealed class DisplayAdvertisementEvent : AdvertisementAnalyticsEvent
    {
        /// <summary>
        /// Wraps the request so the ad service can queue it and later call Succeed or Fail on it.
        /// </summary>
        public DisplayAdvertisementEvent(string placement, AdvertisementRequest request) : base(placement)
        {
            this.Request = request;
        }

        /// <summary>
        /// The ad request that was viewed.
        /// </summary>
        public AdvertisementRequest Request { get; private set; }
    }
}
