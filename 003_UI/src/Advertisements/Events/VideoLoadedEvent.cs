namespace Advertisements.Events
{
    /// <summary>
    /// Event to log the initial loading of a video ad. Parameters that should
    /// be included by the receiver include:
    /// - placement_id
    /// - item_type
    /// - response
    /// </summary>
    public sealed class VideoLoadedEvent : AdvertisementAnalyticsEvent, ItemTypeEvent
    {
        /// <summary>
        /// Dispatched just before the SDK is asked to show the video, and that moment is also the
        /// start time used for the duration.
        /// </summary>
        public VideoLoadedEvent(string placement) : base(placement)
        {
        }

        /// <summary>
        /// The kind of thing that the ad will provide.  For the video loaded
        /// event, this defaults to "ad_load_end".
        /// </summary>
        public string ItemType
        {
            get { return "ad_load_end"; }
        }
    }
}
