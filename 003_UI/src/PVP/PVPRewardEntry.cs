/*
 * Fills one row of the rewards table with the rank range a final reward covers, plus one icon and
 * amount for each reward in it.
 */
using Util;

using UnityEngine;
using UnityEngine.UI;

namespace PVP
{
    public class PVPRewardEntry : PVPEntryStyler
    {
        [SerializeField]
        private Text positionText;

        [SerializeField]
        private string ordinalSeparator;

        [SerializeField]
        private GameObject rewardIconPrefab;

        [SerializeField]
        private Transform rewardIconContainer;

        public void Initialize(FinalRewardInfo rewardInfo, System.Collections.Generic.Dictionary<string, Sprite> rewardIconBindings)
        {
            this.Style(rewardInfo.from + 1, false);
            string tailOrdinalPosition = string.Empty;
            string headOrdinalPosition = GetOrdinal(rewardInfo.from + 1);
            // from + 1 is the first rank and to is the last. A range wider than one place gets the
            // separator and a tail ordinal: from 3 and to 10 give the ordinals for 4 and 10 joined
            // by ordinalSeparator, while from 0 and to 1 give only the ordinal for 1.
            if (rewardInfo.to - rewardInfo.from > 1)
            {
                tailOrdinalPosition = this.ordinalSeparator + GetOrdinal(rewardInfo.to);
            }

            this.positionText.text = headOrdinalPosition + tailOrdinalPosition;

            foreach (RewardInfo.Reward reward in rewardInfo.rewards)
            {
                GameObject go = GameObject.Instantiate(this.rewardIconPrefab, this.rewardIconContainer, false);
                Text rewardCount = go.GetComponentInChildren<Text>();
                rewardCount.text = "x" + reward.amount;
                Image icon = go.GetComponentInChildren<Image>();
                // A reward type missing from rewardIconBindings makes this lookup throw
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
