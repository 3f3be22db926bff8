namespace Advertisements.Events
{
    /// <summary>
    /// Event to log that an ad has been requested from an SDK.
    /// </summary>
    public class SDKRequestEvent : AdvertisementAnalyticsEvent, ItemTypeEvent
    {
        /// <summary>
        /// Fixed item type reported through the item_type data key. The placement identifies the
        /// request.
        /// </summary>
        public SDKRequestEvent(string placement) : base(placement)
        {
        }

        /// <summary>
        /// The kind of thing that the ad will provide.  For required
        /// analytics, this defaults to "sdk_request".
        /// </summary>
        public string ItemType
        {
            get { return "sdk_request"; }
        }
    }
}
