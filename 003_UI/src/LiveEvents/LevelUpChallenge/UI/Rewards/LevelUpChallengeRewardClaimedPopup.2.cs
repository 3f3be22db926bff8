/*
 * Lists the claimed rewards as items and turns on the chest for the threshold, clamped to the last
 * chest. On confirm it removes any PreLevel and VIPLeaderboard popups and starts a map tutorial at
 * the player's max level, if one exists, before the base confirm runs.
 */
using System.Collections.Generic;
using FTUE;
using LiveEvents.UI;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace LiveEvents.LevelUpChallenge.UI.Rewards
{
    public class LevelUpChallengeRewardClaimedPopup : Popup
    {
        [SerializeField] private RectTransform rewardItemsContainer;
        [SerializeField] private List<GameObject> thresholdsChests;

        public override void Setup(PopupConfig config)
        {
            base.Setup(config);

            // The config must be a RewardPopupConfig; any other type leaves this null and the loop
            // throws.
            RewardPopupConfig rewardPopupConfig = config as RewardPopupConfig;
            foreach (var rewardInfo in rewardPopupConfig.rewards)
            {
                PopupReward.CreateItem(rewardItemsContainer, rewardInfo.reward, rewardInfo.amount);
            }

            // Thresholds past the list reuse the last chest: with 3 chests, threshold 7 uses index
            // 2.
            var topIndex = Mathf.Min(thresholdsChests.Count - 1, rewardPopupConfig.threshold);
            var chest = thresholdsChests[topIndex];
            // A null entry in the list shows no chest for that threshold.
            if (chest != null)
            {
                chest.SetActive(true);
            }
        }

        public override void Affirmative()
        {
            GlobalState.PopupService.RemovePopupByType(PopupType.PreLevel);
            GlobalState.PopupService.RemovePopupByType(PopupType.VIPLeaderboard);
            
            // A found tutorial is marked active before its show event goes out.
            TutorialConfig.TutorialData tutorial = GlobalState.TutorialService.ExistsTutorialInMap(GlobalState.User.maxLevel);
            if (tutorial != null)
            {
                GlobalState.TutorialService.ActivesTutorialsID.Add(tutorial.id);
                GlobalState.EventService.Dispatch(new ShowTutorialEvent(tutorial.id, tutorial.disableLoadingOverlay));
            }
            
            // Runs after the cleanup and tutorial start.
            base.Affirmative();
                
        }
    }
}
