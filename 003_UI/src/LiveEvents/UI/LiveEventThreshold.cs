/*
 * UI element for one live event reward threshold: set up with rewards, amount and completion, then
 * collected or reset.
 */
using System.Collections.Generic;

using Rewards.Model;

namespace LiveEvents.UI
{
    public interface LiveEventThreshold
    {
        void Setup(List<RewardInfo> rewards, int amount, bool complete);
        void Collect();
        void Reset();
        void SetMultipleRewardIcon(string icon);
    }
}
