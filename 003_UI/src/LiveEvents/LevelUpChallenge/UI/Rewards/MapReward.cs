/*
 * Marks a level-up challenge reward on the map. Setup stores the threshold index and reward level,
 * creates the reward prefab with the index clamped to the last prefab and points the timer at the
 * Win-type live event. LaunchDetailPopup opens the detail popup with the stored values.
 */
using System.Collections.Generic;
using Questing;
using Rewards.Model;
using UI.Popup;
using UnityEngine;

namespace LiveEvents.LevelUpChallenge.UI.Rewards
{
    public class MapReward : MonoBehaviour
    {
        [SerializeField] private RectTransform rewardContainer;
        [SerializeField] private LiveEvents.UI.LiveEventUITimer timer;
        [SerializeField] private List<GameObject> rewardPrefabsList;

        private int thresholdIndex;
        private long rewardLevel;

        /// <summary>
        /// Must run before LaunchDetailPopup, or the popup gets index 0 and level 0.
        /// </summary>
        public void Setup(int thresholdIndex, long rewardLevel)
        {
            this.thresholdIndex = thresholdIndex;
            this.rewardLevel = rewardLevel;

            // Only the parameter is clamped: with 3 prefabs, index 4 shows prefab 2 while the
            // field stays 4 for the reward lookup.
            if (thresholdIndex >= rewardPrefabsList.Count)
            {
                thresholdIndex = rewardPrefabsList.Count - 1;
            }

            GameObject.Instantiate(rewardPrefabsList[thresholdIndex], rewardContainer, false);
            timer.Setup(GlobalState.LiveEventService.GetEventByType(QuestType.Win));
        }

        public void LaunchDetailPopup()
        {
            LevelUpChallengeRewardDetailPopupConfig config = new LevelUpChallengeRewardDetailPopupConfig();
            config.Type = PopupType.LevelUpChallengeRewardDetail;
            config.level = rewardLevel;
            config.threshold = thresholdIndex;
            // Rewards come from the Win-type live event at the unclamped index.
            config.rewards = GlobalState.LiveEventService.GetEventByType(QuestType.Win).GetRewards(thresholdIndex);
            // EnqueueIfNotExist keeps repeated taps from queuing duplicate popups.
            GlobalState.PopupService.EnqueueIfNotExist(config);
        }
    }
}
