namespace Advertisements.Events
{
    /// <summary>
    /// Event used to signal that an advertisement placement should be shown.
    /// </summary>
    public sealed class ShowPlacementEvent : AdvertisementAnalyticsEvent
    {
        /// <summary>
        /// Signals that a placement was shown, independent of any ad request.
        /// </summary>
        public ShowPlacementEvent(string placement) : base(placement)
        {
        }
    }
}
