/*
 * Base grid that lays reward cells out in two rows from a list a subclass supplies. Subclasses
 * choose the data and can change when population happens by overriding Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DailyChallenge
{
    public abstract class DailyChallengeRewardsGrid : MonoBehaviour
    {

        [SerializeField] int maxItemsInFirstRow;
        [SerializeField] RectTransform firstRowContainer;
        [SerializeField] RectTransform secondRowContainer;
        [SerializeField] GameObject rewardPrefab;

        protected virtual void Start()
        {
            PopulateRewards();
        }

        protected abstract List<DailyChallengeRewardInfo.DailyChallengeReward> GetRewardsData();

        public void PopulateRewards()
        {
            int limit = 0;
            var rewards = GetRewardsData();
            // A list that fits within maxItemsInFirstRow goes entirely into row one, and row two
            // stays empty.
            if (rewards.Count <= maxItemsInFirstRow)
            {
                limit = rewards.Count;
            } else
            {
                // Otherwise row one takes the larger half, e.g. 7 rewards with a limit of 4 gives
                // ceil(3.5) = 4 in row one and 3 in row two.
                limit = (int) Mathf.Ceil(rewards.Count / (float) 2);
            }
            PopulateRow(firstRowContainer, rewards, 0, limit);
            PopulateRow(secondRowContainer, rewards, limit, rewards.Count);
        }


        void PopulateRow(RectTransform row, List<DailyChallengeRewardInfo.DailyChallengeReward> rewards, int from, int to)
        {
            DailyChallengeReward dailyChallengeReward;
            for (int i = from; i < to; i++)
            {
                dailyChallengeReward = GameObject.Instantiate(rewardPrefab, row, false).GetComponent<DailyChallengeReward>();
                dailyChallengeReward.SetUp(rewards[i].type,  rewards[i].amount);
            }
        }
    }
}
