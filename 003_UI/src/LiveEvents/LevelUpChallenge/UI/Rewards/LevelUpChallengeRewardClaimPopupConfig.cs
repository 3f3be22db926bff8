/*
 * Configuration for the chest-opening popup: the threshold, a reward text key and the rewards to
 * grant.
 */
using Rewards.Model;
using UI.Popup;

namespace LiveEvents.LevelUpChallenge.UI.Rewards
{
    [DefaultPopupType(PopupType.LevelUpChallengeRewardClaim)]
    public class LevelUpChallengeRewardClaimPopupConfig : PopupConfig
    {
        public int threshold;
        public string rewardTextKey;
        public RewardInfo[] rewards;
    }
}
