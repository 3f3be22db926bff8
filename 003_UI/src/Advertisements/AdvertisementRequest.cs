using System;

using Rewards;

namespace Advertisements
{
    /// <summary>
    /// Represents a request for an advertisement from some ad provider.
    /// </summary>
    public sealed class AdvertisementRequest
    {
        /// <summary>
        /// To be called after the player has successfully watched an
        /// advertisement.
        /// </summary>
        public Action OnSuccess { get; set; }

        /// <summary>
        /// To be called after the player has failed to watch an
        /// advertisement in some way.
        /// </summary>
        public Action OnFailure { get; set; }

        /// <summary>
        /// The reward for the player having viewed the ad in full.
        /// </summary>
        public RewardData Reward { get; set; }

        /// <summary>
        /// Call to complete the request successfully.
        /// </summary>
        public void Succeed()
        {
            this.Invoke(this.OnSuccess);
        }

        /// <summary>
        /// Call to evict the requestor from the ad.
        /// </summary>
        public void Fail()
        {
            this.Invoke(this.OnFailure);
        }

        /// <summary>
        /// A null callback is skipped, so a request works with either handler unset.
        /// </summary>
        private void Invoke(Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
