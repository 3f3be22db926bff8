namespace Advertisements.Events
{
    /// <summary>
    /// Event to log that a response has been observed after requesting an ad
    /// from an SDK.
    /// </summary>
    public sealed class SDKRequestResponseEvent : SDKRequestEvent
    {
        /// <summary>
        /// The response is the availability flag as sent by CheckAvailability, either "y" or "n".
        /// </summary>
        public SDKRequestResponseEvent(string placement, string response) : base(placement)
        {
            this.Response = response;
        }

        /// <summary>
        /// The response observed for a requst to an SDK.
        /// </summary>
        public string Response { get; private set; }
    }
}
