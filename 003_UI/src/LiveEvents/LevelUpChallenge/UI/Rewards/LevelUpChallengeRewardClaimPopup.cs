/*
 * Level-up challenge popup in which the player opens a reward chest. Setup copies the threshold
 * and rewards from its config and hands the threshold to the chest container. When the container
 * reports that the chest has opened, this popup queues the claimed popup with the same rewards and
 * threshold and then closes itself.
 */
using System;
using System.Collections.Generic;
using Rewards.Model;
using UnityEngine;
using UI.Popup;

using LiveEvents.UI;

namespace LiveEvents.LevelUpChallenge.UI.Rewards
{
    public class LevelUpChallengeRewardClaimPopup : Popup
    {
        [SerializeField] private LevelUpChallengeRewardChestContainer chestContainer = default;

        private int threshold;
        private string rewardTextKey;
        private RewardInfo[] rewards;

        public override void Setup(PopupConfig config)
        {
            base.Setup(config);
            LevelUpChallengeRewardClaimPopupConfig currentSetup = config as LevelUpChallengeRewardClaimPopupConfig;

            threshold = currentSetup.threshold;
            rewardTextKey = currentSetup.rewardTextKey;
            rewards = currentSetup.rewards;

            chestContainer.Setup(this, threshold);            
        }

        public void OnChestOpen(int threshold)
        {
            // Both the confirm and the close paths of the next popup run this action, which goes
            // to the max level on the following frame.
            List<Action> closeActions = new List<Action>
            {
                () => Util.FrameUtil.OnNextFrame(EnterLevelHelper.GoToMaxLevel)
            };

            GlobalState.PopupService.Enqueue(new RewardPopupConfig
            {
                Type = PopupType.LevelUpChallengeRewardClaimed,
                rewards = rewards,
                threshold = threshold,
                affirmativeActions = closeActions,
                closeActions = closeActions
            });

            Close();
        }

        public override void Display()
        {
            base.Display();
            // The Android back-button Close handler is removed after the base display, so that
            // event no longer closes this popup before the chest is opened.
            GlobalState.EventService.RemoveEventHandler<Android.AndroidBackButtonEvent>(Close);
        }
    }
}
