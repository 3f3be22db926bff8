/*
 * Reward popup that creates one item per reward, picks the claim text from the reward count and
 * config keys, and loads an optional header sprite with a fixed fallback asset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
    public sealed class RewardPopupConfig : PopupConfig
    {
        public string headerAssetName;
        public string rewardTextKey;
        public string multipleTextReward;
        public Rewards.Model.RewardInfo[] rewards;
        public int threshold;
    }

    public sealed class RewardPopup : Popup
    {
        private const string BOOSTER_PREFIX = "booster_name_";
        private const string MULTIPLE_REWARD_SUFFIX = "_multiple";
        private const string DEFAULT_REWARD_KEY = "event_popcup_reward_claim";
        [SerializeField] private Localization.LocalizedText text;
        [SerializeField] private RectTransform rewardContainer;
        [SerializeField] private Image headerArtContainer;

        public override void Setup(PopupConfig genericConfig)
        {
            base.Setup(genericConfig);
            RewardPopupConfig config = (RewardPopupConfig)genericConfig;

            // Iterates rewards directly, so rewards must not be null.
            foreach (Rewards.Model.RewardInfo info in config.rewards)
            {
                LiveEvents.UI.PopupReward.CreateItem(rewardContainer, info.reward, info.amount);
            }

            if (string.IsNullOrEmpty(config.rewardTextKey))
            {
                // The default key is written back into the config.
                config.rewardTextKey = DEFAULT_REWARD_KEY;
            }
            if (config.rewards.Length == 1)
            {
                // With a single reward, the translation of its booster name fills the text key's
                // argument.
                string rewardKey = BOOSTER_PREFIX + config.rewards[0].reward;
                string rewardText = GlobalState.TranslationService.GetTranslationForKey(rewardKey);
                text.SetLocalizedText(config.rewardTextKey, rewardText);
            }
            else
            {
                // Zero or several rewards take this branch. Example: with rewardTextKey and
                // multipleTextReward both empty and two rewards, the key is
                // event_popcup_reward_claim_multiple; a set multipleTextReward takes priority over
                // rewardTextKey.
                if (string.IsNullOrEmpty(config.multipleTextReward))
                {
                    text.SetLocalizedText(config.rewardTextKey + MULTIPLE_REWARD_SUFFIX);
                }
                else
                {
                    text.SetLocalizedText(config.multipleTextReward + MULTIPLE_REWARD_SUFFIX);
                }
                
            }

            if (headerArtContainer != null && !string.IsNullOrEmpty(config.headerAssetName))
            {
                LoadSprite(headerArtContainer, config.headerAssetName);
            }
        }

        private void LoadSprite(Image imageComponent, string image)
        {
            var assetManager = GlobalState.AssetService;
            bool assetExists = assetManager.AssetBundleExistForImage(image);
            // A missing bundle switches straight to the fallback header.
            string spriteName = assetExists ? image : "header_popcup_eventend";
            assetManager.LoadAssetAsync<Sprite>(spriteName, delegate (Sprite sprite)
            {
                if (sprite != null)
                {
                    imageComponent.sprite = sprite;
                }
                else
                {
                    // A null load result also falls back to that header.
                    assetManager.LoadAssetAsync<Sprite>("header_popcup_eventend", delegate (Sprite spriteDefault)
                    {
                        imageComponent.sprite = spriteDefault;
                    });
                }
            });
        }
    }
}
