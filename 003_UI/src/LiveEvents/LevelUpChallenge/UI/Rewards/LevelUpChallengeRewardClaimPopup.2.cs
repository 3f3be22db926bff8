/*
 * Shows the reward chest for a level-up challenge threshold. The config brings the threshold, a
 * reward text key and the rewards. Setup stores them and hands the threshold to the chest
 * container. When the chest has opened, the popup queues the claimed popup with the same rewards
 * and threshold and closes. Both paths out of the claimed popup move the map to the player's max
 * level on the next frame.
 */
using System;
using System.Collections.Generic;
using Document;
using Rewards.Model;
using UI.Map.Setup;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace LiveEvents.LevelUpChallenge.UI.Rewards
{
    /// <summary>
    /// Configs of this type open the LevelUpChallengeRewardClaim popup by default.
    /// </summary>
    [DefaultPopupType(PopupType.LevelUpChallengeRewardClaim)]
    public class LevelUpChallengeRewardClaimPopupConfig : PopupConfig
    {
        public int threshold;
        public string rewardTextKey;
        public RewardInfo[] rewards;
    }

    public class LevelUpChallengeRewardClaimPopup : Popup
    {
        [SerializeField] private LevelUpChallengeRewardChestContainer chestContainer;
        private int threshold;
        private string rewardTextKey;
        private RewardInfo[] rewards;
        
        public override void Setup(PopupConfig config)
        {
            base.Setup(config);

            // The config must be a LevelUpChallengeRewardClaimPopupConfig; anything else makes the
            // `as` cast give null and the next line throw.
            var popupConfig = config as LevelUpChallengeRewardClaimPopupConfig;
            threshold = popupConfig.threshold;
            rewardTextKey = popupConfig.rewardTextKey;
            rewards = popupConfig.rewards;

            chestContainer.Setup(this, threshold);
        }

        /// <summary>
        /// Called by the chest container once the chest's open animation completes.
        /// </summary>
        public void OnChestOpen(int threshold)
        {
            // One list serves as both affirmative and close actions, so either way out leads to
            // the max level, deferred by a frame.
            var closeActions = new List<Action>
            {
                () => Util.FrameUtil.OnNextFrame(EnterLevelHelper.GoToMaxLevel)
            };
            
            RewardPopupConfig popupConfig = new RewardPopupConfig();
            popupConfig.Type = PopupType.LevelUpChallengeRewardClaimed;
            popupConfig.rewards = rewards;
            popupConfig.threshold = threshold;
            popupConfig.affirmativeActions = closeActions;
            popupConfig.closeActions = closeActions;
            // Queued before this popup closes, so the claimed popup follows it.
            GlobalState.PopupService.Enqueue(popupConfig);

            Close();
        }

        public override void Display()
        {
            base.Display();
            // Runs after base.Display and drops the Android back-button close, so the popup can
            // only be left through the chest.
            GlobalState.EventService.RemoveEventHandler<Android.AndroidBackButtonEvent>(Close);
        }
    }
}
