/*
 * Shows one threshold's reward: an icon, its amount and, once collected, a check mark. A single
 * reward uses its own icon, named from its reward value plus _icon, and shows its amount. Several
 * rewards, or none, use the shared multiple-reward icon with no text. Collect shows the check
 * mark, sets the animator's Collected flag and hides the text. Setup calls Collect at once for
 * thresholds that are already complete.
 */
using System.Collections.Generic;
using Rewards.Model;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace LiveEvents.UI {
  public class LiveEventReward : MonoBehaviour, LiveEventThreshold {
    [SerializeField]
    private Image icon;

    [SerializeField]
    protected Localization.LocalizedText rewardText;

    [SerializeField]
    protected Animator checkMarkAnimator;

    [SerializeField]
    private GameObject checkMark;

    [SerializeField]
    private List<Image> darkenWhenCollected;

    private string multipleRewardIcon = "trophy";

    public void SetMultipleRewardIcon(string icon) {
      multipleRewardIcon = icon;
    }

    public virtual void Setup(List<RewardInfo> rewards, int amount, bool complete) {
      SetupText(rewards, amount);
      // An empty list also gets the multiple-reward icon, so rewards[0] is read only when exactly
      // one reward exists.
      SetupSprite(rewards.Count != 1 ? multipleRewardIcon : string.Format("{0}_icon", rewards[0].reward));

      if (checkMarkAnimator != null) {
        checkMarkAnimator.SetTrigger("Initialized");
      }

      if (complete) {
        Collect();
      }
    }

    public virtual void Collect() {
      checkMark.SetActive(true);

      if (checkMarkAnimator != null) {
        checkMarkAnimator.SetBool("Collected", true);
      }

      rewardText.gameObject.SetActive(false);
    }

    public virtual void Reset() {
    }

    protected virtual void SetupText(List<RewardInfo> rewards, int amount) {
      try {
        if (rewards.Count == 1) {
          rewardText.text = rewards[0].amount.ToString();
        } else {
          icon.sprite = GlobalState.AssetService.LoadAsset<Sprite>(multipleRewardIcon);
          rewardText.text = string.Empty;
        }
      } catch (System.NullReferenceException nre) {
        LogHelper.LogKeyValue("Threshold", amount);
        LogHelper.SendReport("LevelEventReward - SetupText", nre.Message);
      }
    }

    protected void SetupSprite(string iconName) {
      icon.sprite = GlobalState.AssetService.LoadAsset<Sprite>(iconName);
    }
  }
}
