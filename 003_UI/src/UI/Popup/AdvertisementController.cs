/*
 * Drives a rewarded-ad button in a popup. Start chooses the placement config for rewardType, with
 * side-content variants for out of lives, pre-level and out of moves. It draws a reward, asks the
 * ad service about availability with PlayerIsEligible as the check, and shows the button to match.
 * When the player is eligible, it also fills in the quantity and icon and shows the placement.
 * ShowAdvertisement hides the button and dispatches a display event. On failure the button comes
 * back; on success AdvertisementCallback closes the popup or stamps the cooldown.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Popup;
using Advertisements;
using Service;
using Model.Boosters;
using System.Collections.Generic;
using static GameConfig;
using UnityCore.Math.Randomization;
using Util;

namespace UI.Popup
{
    public class AdvertisementController : MonoBehaviour
    {
		/// <summary>
		/// Set in Start; ShowAdvertisement reads it, so Start must have run first.
		/// </summary>
		protected string placementName;

		[SerializeField]
		protected AdRewardConfig rewardType;

		[SerializeField]
		protected GameObject button;

		[SerializeField]
		protected Image boosterIcon;

		[SerializeField]
		protected string boosterFactoryName;

		[SerializeField]
		protected BoosterFactory boosterFactory;

        [SerializeField]
        protected GameObject closeButton;

        [SerializeField]
        private Localization.LocalizedText quantityText;

        protected Rewards.RewardData rewardData;
		protected AdvertisementConfig.AdvertisementConfigDefinition config;

		protected bool isElegible = false;

		public void ShowAdvertisement()
		{
            // The button stays hidden unless the request fails, when OnFailure shows it again.
            button.SetActive(false);
			var name = placementName;
			var request = new AdvertisementRequest
				{
					OnFailure = () =>
				{
					button.SetActive(true);
				},

					OnSuccess = AdvertisementCallback,
					Reward = rewardData
				};
			
			GlobalState.EventService.Dispatch<Advertisements.Events.DisplayAdvertisementEvent>(new Advertisements.Events.DisplayAdvertisementEvent(name, request));
		}

        /// <summary>
        /// Both branches end by updating the cooldown timestamp, because CloseOpenPopup also calls
        /// it.
        /// </summary>
        protected virtual void AdvertisementCallback()
        {
            if (rewardType == AdRewardConfig.OutOfLives)
            {
                CloseOpenPopup();
            }
            else
            {
                UpdateCooldownTimestamp();
            }
        }

        /// <summary>
        /// The list order is fixed, and Start reads it by index: 0 preLevel, 1 outOfMoves, 2
        /// outOfHearts, 3 outOfMovesSideContent, 4 preLevelSideContent, 5 outOfHeartsSideContent.
        /// </summary>
        protected List<AdvertisementConfig.AdvertisementConfigDefinition> GetConfigs()
        {
            var configs = new List<AdvertisementConfig.AdvertisementConfigDefinition>();
            configs.Add(Util.SingletonBehaviour<GlobalState>.Instance.Config.advertisements.preLevel);
            configs.Add(Util.SingletonBehaviour<GlobalState>.Instance.Config.advertisements.outOfMoves);
            configs.Add(Util.SingletonBehaviour<GlobalState>.Instance.Config.advertisements.outOfHearts);
            configs.Add(Util.SingletonBehaviour<GlobalState>.Instance.Config.advertisements.outOfMovesSideContent);
            configs.Add(Util.SingletonBehaviour<GlobalState>.Instance.Config.advertisements.preLevelSideContent);
            configs.Add(Util.SingletonBehaviour<GlobalState>.Instance.Config.advertisements.outOfHeartsSideContent);
            return configs;
        }

        protected virtual void Start()
        {
            if (rewardType == AdRewardConfig.OutOfLives && Util.SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent)
            {
                config = configs()[5];
            }
			else if (rewardType == AdRewardConfig.PreLevel && Util.SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent)
            {
                config = configs()[4];
            }
            else if (rewardType == AdRewardConfig.OutOfMoves && Util.SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent)
            {
                config = configs()[3];
            }
            else
            {
                // Outside the side-content cases the enum's integer value is used as the list
                // position. For example, a value of 1 picks outOfMoves.
                config = configs()[(int)rewardType];
            }
			
			placementName = config.PlacementName;
            // The reward is drawn once per Start and then reused for the quantity text, the icon
            // and the ad request.
            rewardData = RandomizationHelper.Select(config.rewards);
            
            var advertisementService = GlobalState.AdvertisementService;
			isElegible = advertisementService.CheckAvailability(placementName, PlayerIsEligible);
			button.SetActive(isElegible);

            if (Util.SingletonBehaviour<GlobalState>.Instance.Config.debugOption.traceDebugLogs)
            {
                Debug.Log("[SPOP-UADS] - Player is eligible? " + isElegible + " / Placement " + placementName);
            }

			if(isElegible)
			{
				if(quantityText != null)
				{
					// For example, a reward quantity of 3 shows as "+3".
					quantityText.text = "+" + rewardData.quantity;
				}

                SetIconSprite();
                advertisementService.ShowPlacement(placementName);
			}
        }

        protected virtual bool PlayerIsEligible()
        {
            // In side content, out-of-moves and out-of-lives ads compare the level number plus 10
            // with the unlock level. For example, level 5 with minLevelUnlocked 12 gives 15 >= 12,
            // so the check passes.
            int levelToleranceBeforeActivation = 10;
            var userState = GlobalState.User;
            // A hasPaid of zero or less counts as a non-payer.
            var probability = userState.hasPaid <= 0 ? config.nonPayerProbability : config.payerProbability;
            bool levelSatisfied;
            if (Util.SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent)
            {
				if (rewardType == AdRewardConfig.OutOfMoves || rewardType == AdRewardConfig.OutOfLives)
                {
                    levelSatisfied = GetLevelNumber() + levelToleranceBeforeActivation >= config.minLevelUnlocked;
                }
                else
                {
                    levelSatisfied = userState.maxLevel >= config.minLevelUnlocked;
                }
            }
            else
            {
                levelSatisfied = userState.maxLevel >= config.minLevelUnlocked;
            }
            // The random test is drawn before the combined result, so it runs even when the
            // placement is inactive or the level check fails.
            var random = RandomizationHelper.Test(probability / 100);
            return config.active && levelSatisfied && random;
        }

        protected void CloseOpenPopup()
        {
            // Without a Popup on this object, nothing is closed, but the cooldown is still
            // stamped.
            Popup popup = GetComponent<Popup>();
            if (popup != null)
            {
                popup.CloseWithNoCallbacks();
            }

            UpdateCooldownTimestamp();
        }

        /// <summary>
        /// Used by the side-content level check and by subclasses.
        /// </summary>
        protected virtual int GetLevelNumber()
        {
            return Level.levelState.levelNumber;
        }

        private void SetIconSprite()
        {
            if (boosterIcon != null && boosterFactoryName != null)
            {
                // The sprite is replaced only when both a definition and its icon exist; otherwise
                // the existing sprite stays.
                BoosterDefinition boosterDefinition = boosterFactory.GetDefinition(rewardData.name);
                if (boosterDefinition != null && boosterDefinition.Icon != null)
                {
                    boosterIcon.sprite = boosterDefinition.Icon;                    
                }
            }
        }

        private static void UpdateCooldownTimestamp()
        {
            // Every reward type writes to lastPreLevelAd.
            GlobalState.User.advertisement.lastPreLevelAd  = Util.DateTimeUtil.GetUnixTime();
        }

        /// <summary>
        /// Builds a new list from the global config on every call.
        /// </summary>
        private List<AdvertisementConfig.AdvertisementConfigDefinition> configs()
        {
            return GetConfigs();
        }
    }
}
