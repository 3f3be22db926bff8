/*
 * Adds one icon per reward in a final reward to the icon container. Each icon is labelled with x
 * and the amount, and its sprite is chosen by reward type from the bindings passed in by
 * PVPLeaderboardEntryNew.
 */
using Util;

using UnityEngine;
using UnityEngine.UI;

namespace PVP
{
    public class PVPRewardEntryNew : PVPEntryStyler
    {
        [SerializeField]
        private GameObject rewardIconPrefab;

        [SerializeField]
        private Transform rewardIconContainer;

        public void Initialize(FinalRewardInfo rewardInfo, System.Collections.Generic.Dictionary<string, Sprite> rewardIconBindings)
        {
            foreach (RewardInfo.Reward reward in rewardInfo.rewards)
            {
                GameObject go = GameObject.Instantiate(this.rewardIconPrefab, this.rewardIconContainer, false);
                Text rewardCount = go.GetComponentInChildren<Text>();
                rewardCount.text = "x" + reward.amount;
                Image icon = go.GetComponentInChildren<Image>();
                // Every reward type must be a key in rewardIconBindings, or this indexer throws
                // KeyNotFoundException.
                icon.sprite = rewardIconBindings[reward.type];
            }
        }

        private static string GetOrdinal(long position)
        {
            return LocalizedStringHelper.GetLocalizedOrdinal(position);
        }
    }
}
