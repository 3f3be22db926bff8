/*
 * Draws one threshold's reward: an icon, an amount text and a check mark for the collected state.
 * Setup picks the icon: "<reward>_icon" when there is exactly one reward, otherwise the icon name
 * given by SetMultipleRewardIcon. Collect only changes visuals: it shows the check mark, sets the
 * animator's Collected flag and hides the text.
 */
using Localization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LiveEvents.UI
{
		public class LiveEventReward : MonoBehaviour, LiveEventThreshold
		{
				[SerializeField] private Image icon; 
				[SerializeField] protected LocalizedText rewardText;
				[SerializeField] protected Animator checkMarkAnimator;
				[SerializeField] private GameObject checkMark;
				[SerializeField] private List<Image> darkenWhenCollected;

				/// <summary>
				/// Replaced by SetMultipleRewardIcon, which the progress display calls before
				/// Setup.
				/// </summary>
				private string multipleRewardIcon = "trophy";

				public void SetMultipleRewardIcon(string icon)
				{
					multipleRewardIcon = icon;
				}

				public virtual void Setup(List<Rewards.Model.RewardInfo> rewards, int amount, bool complete)
				{
						this.SetupText(rewards, amount);
						// Example: a single reward "coins" loads "coins_icon"; zero or several
						// rewards load multipleRewardIcon.
						this.SetupSprite(rewards.Count != 1 ? multipleRewardIcon : string.Format("{0}_icon", rewards[0].reward));

						if (this.checkMarkAnimator != null)
						{
								this.checkMarkAnimator.SetTrigger("Initialized");
						}
						// A complete threshold only plays the collected visuals here; nothing is
						// claimed.
						if (complete)
						{														
								//only collect
								this.Collect();
						}
				}


				public virtual void Collect()
				{
						this.checkMark.SetActive(true);
			
						if (this.checkMarkAnimator != null)
						{
								this.checkMarkAnimator.SetBool("Collected", true);
						}

						this.rewardText.gameObject.SetActive(false);
				}

				/// <summary>
				/// Empty hook for subclasses.
				/// </summary>
				public virtual void Reset()
				{
				}

				protected virtual void SetupText(List<Rewards.Model.RewardInfo> rewards, int amount)
				{
					// A NullReferenceException is logged with the threshold amount and reported,
					// not thrown, so Setup continues to the sprite.
					try
					{
						if (rewards.Count == 1)
						{
							this.rewardText.text = rewards[0].amount.ToString();
						}
						else
						{
							icon.sprite = GlobalState.AssetService.LoadAsset<Sprite>(multipleRewardIcon);
							this.rewardText.text = string.Empty;
						}
					}
					catch (System.NullReferenceException ex)
					{
						LogHelper.LogKeyValue ("Threshold", amount);
						LogHelper.SendReport("LevelEventReward - SetupText", ex.Message);
					}
				}

				protected void SetupSprite(string iconName)
				{
						this.icon.sprite = GlobalState.AssetService.LoadAsset<Sprite>(iconName);
				}
		}
}
