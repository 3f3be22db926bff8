/*
 * Steps the player through a list of chest rewards one at a time. DisplayClaimableRewards stores
 * the list, turns on the open effect and shows the first reward. Each later Claim call takes the
 * next reward off the list, replaces the shown ClaimedReward icons with its items, and sets a
 * translated caption. Once the list is empty, Claim hides the button, tells the parent popup all
 * rewards were claimed, and clears finished collectable items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Chests;
using Collectables.Model;

namespace Questing.UI.Rewards
{
	/// <summary>
	/// Displays newly acquired rewards.
	/// </summary>
	public class ClaimedRewardsContainer : MonoBehaviour
	{
		private const string COINS_REWARD_KEY = "collections_reward_coins";
		private const string COLLECTIONS_REWARD_KEY = "collections_reward_pieces";
		private const string COLLECTIONS_QUALITY_PREFIX = "collections_chest_";
		private const string BOOSTERS_REWARD_KEY = "collections_reward_boosters";
		private const string BOOSTER_PREFIX = "booster_name_";

		[SerializeField]
		private QuestsRewardPopup parentPopup;
		[SerializeField]
		private GameObject claimButton;
		[SerializeField]
		private GameObject openEffect;
		[SerializeField]
		private Text rewardText;

		private List<ClaimedReward> rewardEntries = new List<ClaimedReward>();
		/// <summary>
		/// This is the caller's list, not a copy; displayed rewards are removed from it in place.
		/// </summary>
		private List<ChestReward> rewards;

		public void Start()
		{
			claimButton.SetActive(false);
		}

		public void DisplayClaimableRewards(List<ChestReward> rewards)
		{
			this.rewards = rewards;
			openEffect.SetActive(true);
			Claim();
		}

		public void Claim()
		{
			// An empty list on the first display skips straight to finishing the popup.
			if(rewards.Count > 0)
			{
				DisplayNextReward();
				claimButton.SetActive(true);
				rewardText.gameObject.SetActive(true);
			}
			else
			{
				claimButton.SetActive(false);
				parentPopup.OnAllRewardsClaimed();

				GlobalState.Collectables.ClearFinishedItems();
			}
		}

		private void DisplayNextReward()
		{
			// Icons from the previous reward are destroyed so only the current reward's items
			// remain under this transform.
			if(rewardEntries.Count > 0)
			{
				rewardEntries.ForEach(entry => Destroy(entry.gameObject));
				rewardEntries.Clear();
			}

			var currentReward = rewards.First();
			rewards.Remove(currentReward);

			// Exact type match: a CollectionChestReward expands into one icon per collectable item
			// with that item's quality and count. Any other reward shows a single icon at Item
			// quality, which makes ClaimedReward append its icon postfix to the ID.
			if(currentReward.GetType() == typeof(CollectionChestReward))
			{
				var rewards = (currentReward as CollectionChestReward).CollectionRewards;

				foreach (var reward in rewards)
				{
					var item = GlobalState.Collectables.GetItemInfo(reward.Key);
					CreateItem(item.IconAssetName, item.Quality, reward.Value);
				}
			}
			else
			{
				CreateItem(currentReward.ItemID, CollectableItemQuality.Item, currentReward.Quantity);
			}

			rewardText.text = GetTextForReward(currentReward);
		}

		private void CreateItem(string itemID, CollectableItemQuality quality, int quantity)
		{
			rewardEntries.Add(ClaimedReward.CreateItem(transform, itemID, quality, quantity));
		}

		private string GetTextForReward(ChestReward reward)
		{
			var lang = GlobalState.TranslationService;
			string rewardString = string.Empty;
			string qualityString = string.Empty;

			if (reward.GetType() == typeof(CollectionChestReward))
			{
				rewardString = lang.GetTranslationForKey(COLLECTIONS_REWARD_KEY);
				qualityString = lang.GetTranslationForKey(COLLECTIONS_QUALITY_PREFIX + reward.ItemID);
			}
			else if (reward.ItemID == "coins")
			{
				rewardString = lang.GetTranslationForKey(COINS_REWARD_KEY);
			}
			else
			{
				rewardString = lang.GetTranslationForKey(BOOSTERS_REWARD_KEY);
				qualityString = lang.GetTranslationForKey(BOOSTER_PREFIX + reward.ItemID);
			}	

			// {0} receives the quantity and {1} the chest quality or booster name; for coins {1}
			// is empty.
			return string.Format(rewardString, reward.Quantity, qualityString);
		}
	}
}
