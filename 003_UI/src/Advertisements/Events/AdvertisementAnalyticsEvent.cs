namespace Advertisements.Events
{
    /// <summary>
    /// Abstract base class for events used for analytics for advertisement
    /// viewings.
    /// </summary>
    public abstract class AdvertisementAnalyticsEvent : GameEvent
    {
        /// <summary>
        /// Base for ad analytics events, carrying the placement that started the ad flow.
        /// </summary>
        public AdvertisementAnalyticsEvent(string placement)
        {
            this.Placement = placement;
        }

        /// <summary>
        /// The ad placement in the game from which the event was
        /// initiated.
        /// </summary>
        public string Placement { get; private set; }
    }
}
