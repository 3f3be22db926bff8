/*
 * Final reward popup of the level-up challenge, configured by a RewardPopupConfig. Setup creates
 * one item per reward and activates the chest for the threshold. Confirming removes the pre-level
 * and VIP leaderboard popups, then starts the tutorial defined for the player's max level, if one
 * exists, before the base confirm runs.
 */
using FTUE;
using System.Collections.Generic;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace LiveEvents.LevelUpChallenge.UI.Rewards
{
    public class LevelUpChallengeRewardClaimedPopup : Popup
    {
        [SerializeField] private RectTransform rewardItemsContainer = default;
        [SerializeField] private List<GameObject> thresholdsChests = default;

        public override void Setup(PopupConfig config)
        {
            base.Setup(config);
            RewardPopupConfig currentSetup = config as RewardPopupConfig;

            foreach (var reward in currentSetup.rewards)
            {
                LiveEvents.UI.PopupReward.CreateItem(rewardItemsContainer, reward.reward, reward.amount);
            }

            // Thresholds past the end of the chest list use the last chest: with 3 chests, a
            // threshold of 7 uses index 2.
            var thresholdChest = thresholdsChests[Mathf.Min(thresholdsChests.Count - 1, currentSetup.threshold)];
            if (thresholdChest != null)
            {
                thresholdChest.SetActive(true);
            }
        }

        public override void Affirmative()
        {
            GlobalState.PopupService.RemovePopupByType(PopupType.PreLevel);
            GlobalState.PopupService.RemovePopupByType(PopupType.VIPLeaderboard);

            // A tutorial is looked up for the user's highest level; when one exists, it is made
            // active and shown.
            TutorialConfig.TutorialData data = GlobalState.TutorialService.ExistsTutorialInMap(GlobalState.User.maxLevel);
            if (data != null)
            {
                GlobalState.TutorialService.ActiveID = data.id;
                GlobalState.EventService.Dispatch(new ShowTutorialEvent(data.id, data.disableLoadingOverlay));
            }

            base.Affirmative();
        }
    }
}
