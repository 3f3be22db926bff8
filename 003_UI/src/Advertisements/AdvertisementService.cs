using Rewards;
using Service;
using System;

namespace Advertisements
{
    /// <summary>
    /// How Ads are managed and what ads are exposed.
    /// </summary>
    public interface AdvertisementService : SharedService
    {
        /// <summary>
        /// Ad provider contract. CheckAvailability also runs the caller's placementTest alongside
        /// the provider's own check.
        /// </summary>
        string Name { get; }
        long LastDuration { get; }
        bool CheckAvailability(string placement, Func<bool> placementTest);
        void ShowPlacement(string placement);
        void GiveReward(RewardData reward);
        string GetItemID(string placement);
    }
}
