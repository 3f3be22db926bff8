/*
 * Drives the quest reward popup. Setup must run first: it takes the quest from its config and
 * passes the rating to the chest container. Opening a chest collects rewards for that rating into
 * the rewards container, and claiming them all closes the popup affirmatively.
 */
using UI.Popup;
using Chests;
using UnityEngine;

namespace Questing.UI.Rewards
{
	/// <summary>
	/// Popup that displays quest reward chests and claimed rewards after opening.
	/// </summary>
	public class QuestsRewardPopup : Popup
	{
		[SerializeField]
		private RewardChestContainer chestContainer;
		[SerializeField]
		private ClaimedRewardsContainer rewardsContainer;

		private Quest quest;

		public override void Setup(PopupConfig config)
		{
			base.Setup(config);

			quest = (config as QuestsRewardPopupConfig).quest;
			chestContainer.Setup(this, quest.RatingType);
		}

		public void OnChestOpen(QuestRatingType ratingType)
		{
			var rewards = quest.Collect(ratingType);
			rewardsContainer.DisplayClaimableRewards(rewards);
		}

		public void OnAllRewardsClaimed()
		{
			Affirmative();
		}
	}

	[DefaultPopupType(PopupType.QuestsReward)]
	public class QuestsRewardPopupConfig : PopupConfig
	{
		public Quest quest;
	}
}
