/*
 * Popup listing a level-up challenge threshold's rewards. Setup looks up the current win-type live
 * event before the base setup runs, and starts the timer for that event. It then picks the header
 * sprite for the threshold, creates one item per reward and formats the banner with the config's
 * level.
 */
using Rewards.Model;
using System.Collections.Generic;
using TMPro;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace LiveEvents.LevelUpChallenge.UI.Rewards
{
    public class LevelUpChallengeRewardDetailPopup : Popup
    {
        [SerializeField] private Image headerImage = default;
        [SerializeField] private List<Sprite> headerImageSpriteList = default;
        [SerializeField] private RectTransform rewardItemsContainer = default;
        [SerializeField] private LiveEvents.UI.LiveEventUITimer timer = default;
        [SerializeField] private Localization.LocalizedText bannerText = default;

        protected LiveEvent currentEvent;

        public override void Setup(PopupConfig config)
        {
            currentEvent = GlobalState.LiveEventService.GetEventByType(Questing.QuestType.Win);
            base.Setup(config);
            timer.Setup(currentEvent);

            var currentConfig = config as LevelUpChallengeRewardDetailPopupConfig;

            CreateHeaderImage(currentConfig.threshold);
            foreach (var item in currentConfig.rewards)
            {
                LiveEvents.UI.PopupReward.CreateItem(rewardItemsContainer, item.reward, item.amount);
            }

            bannerText.ReformatText(currentConfig.level);
        }

        private void CreateHeaderImage(int threshold)
        {
            // Thresholds past the end of the sprite list use the last sprite: with 4 sprites, a
            // threshold of 6 uses index 3.
            if (threshold >= headerImageSpriteList.Count)
            {
                threshold = headerImageSpriteList.Count - 1;
            }
            headerImage.sprite = headerImageSpriteList[threshold];
        }
    }
}
