/*
 * Shows details of a level-up challenge reward. The header sprite is picked by threshold and
 * clamped to the last sprite, the rewards are listed as items and the timer follows the Win-type
 * live event. The banner text is formatted with the reward level. LockedRewardsBanner and
 * MapReward fill in the config.
 */
using System.Collections.Generic;
using LiveEvents.UI;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Localization;
using Rewards.Model;
using Spine;
using TMPro;

namespace LiveEvents.LevelUpChallenge.UI.Rewards
{
    /// <summary>
    /// Configs of this type open the LevelUpChallengeRewardDetail popup by default.
    /// </summary>
    [DefaultPopupType(PopupType.LevelUpChallengeRewardDetail)]
    public class LevelUpChallengeRewardDetailPopupConfig : PopupConfig
    {
        public int threshold;
        public long level;
        public RewardInfo[] rewards;
    }
    
    public class LevelUpChallengeRewardDetailPopup : Popup
    {
        [SerializeField] private Image headerImage;
        [SerializeField] private List<Sprite> headerImageSpriteList;

        [SerializeField] private RectTransform rewardItemsContainer;

        [SerializeField] private LiveEventUITimer timer;
        [SerializeField] private LocalizedText bannerText;

        /// <summary>
        /// The Win-type live event, which the timer counts against; it is protected, so subclasses
        /// can read it.
        /// </summary>
        protected LiveEvent currentEvent;

        public override void Setup(PopupConfig config)
        {
            currentEvent = GlobalState.LiveEventService.GetEventByType(Questing.QuestType.Win);
            base.Setup(config);
            timer.Setup(currentEvent);
            // The config must be a LevelUpChallengeRewardDetailPopupConfig, or the next line
            // throws on null.
            var popupConfig = config as LevelUpChallengeRewardDetailPopupConfig;
            CreateHeaderImage(popupConfig.threshold);
            
            foreach (var rewardInfo in popupConfig.rewards)
            {
                PopupReward.CreateItem(rewardItemsContainer, rewardInfo.reward, rewardInfo.amount);
            }

            // The reward level is the argument passed to the banner's ReformatText.
            bannerText.ReformatText(popupConfig.level);
        }

        private void CreateHeaderImage(int threshold)
        {
            // With 4 sprites, threshold 6 shows sprite index 3.
            if (threshold >= headerImageSpriteList.Count)
            {
                threshold = headerImageSpriteList.Count - 1;
            }

            headerImage.sprite = headerImageSpriteList[threshold];
        }
    }
}
