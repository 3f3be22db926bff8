namespace Advertisements.Events
{
    using Rewards;

    /// <summary>
    /// Event to log the completion of a video ad
    /// </summary>
    public sealed class VideoCompleteEvent : AdvertisementAnalyticsEvent
    {
        /// <summary>
        /// Completion carries the outcome string from the ad service, either "success" or "fail".
        /// The reward is taken from the head request.
        /// </summary>
        public VideoCompleteEvent(string placement, RewardData reward, string completion) : base(placement)
        {
            this.Reward = reward;
            this.Completion = completion;
        }

        /// <summary>
        /// The reward as specified in the AdvertisementRequest.
        /// </summary>
        public RewardData Reward { get; private set; }

        /// <summary>
        /// The state of completion of the video advertisement, such as either
        /// "success" for full completions or "fail" if the ad was skipped or
        /// stopped early.
        /// </summary>
        public string Completion { get; private set; }
    }
}
