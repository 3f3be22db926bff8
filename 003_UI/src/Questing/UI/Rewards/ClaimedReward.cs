using UnityEngine;
using UnityEngine.UI;

namespace Questing.UI.Rewards
{
	/// <summary>
	/// Displays newly acquired quest rewards.
	/// </summary>
	public class ClaimedReward : MonoBehaviour
	{
		private const string INSTANCE_NAME = "collections_claimedReward";
		private const string ANIMATOR_REWARD_TYPE = "rewardType";
		public const string ITEM_POSTFIX = "_icon";

		[SerializeField]
		private Text quantityText;
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Animator animator;

		/// <summary>
		/// Creates the item.
		/// </summary>
		/// <returns>The item instance</returns>
		/// <param name="transform">Parent transform</param>
		/// <param name="itemID">Item ID</param>
		/// <param name="quality">Item Quality</param>
		/// <param name="quantity">Item quantity</param>
		public static ClaimedReward CreateItem(Transform transform, string itemID, Collectables.Model.CollectableItemQuality quality, int quantity)
		{
			// Items use the icon asset named by ID plus the postfix; other qualities use the ID as
			// the asset name.
			if(quality == Collectables.Model.CollectableItemQuality.Item)
			{
				itemID += ITEM_POSTFIX;
			}

			var assetService = GlobalState.AssetService;
			// The prefab is loaded on every call; its ClaimedReward component is cloned under the
			// given parent.
			var prefab = assetService.LoadAsset<GameObject>(INSTANCE_NAME).GetComponent<ClaimedReward>();
			// false keeps the prefab's local layout instead of its world position.
			var instance = Instantiate(prefab, transform, false);

			instance.quantityText.text = quantity.ToString();
			instance.icon.sprite = assetService.LoadAsset<Sprite>(itemID);
			// The animator receives the quality's enum value, so reordering that enum changes
			// which animation plays.
			instance.animator.SetInteger(ANIMATOR_REWARD_TYPE, (int)quality);

			return instance;
		}
	}
}
