/*
 * Builds one reward widget. It loads the LiveEventReward prefab, creates a copy under the given
 * transform, and fills in the quantity text and the sprite. Both are keyed by the item ID with
 * "_icon" appended.
 */
using UI;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace LiveEvents.UI {
	public class PopupReward : MonoBehaviour {
		public const string ITEM_POSTFIX = "_icon";
		private const string INSTANCE_NAME = "LiveEventReward";

		[SerializeField] private Text quantityText;
		[SerializeField] private Image icon;
		[SerializeField] private Animator animator;

		public static PopupReward CreateItem(Transform transform, string itemID, int quantity) {
			itemID += ITEM_POSTFIX;

			Service.AssetService assetService = GlobalState.AssetService;

			PopupReward popupReward = assetService.LoadAsset<GameObject>(INSTANCE_NAME)
					.GetComponent<PopupReward>();
			PopupReward instance = Instantiate(popupReward, transform, false);
			// For this item the quantity counts seconds and is shown as whole hours: 7200 gives
			// "2h", and 5400 is cut down to "1h". The check runs after the suffix is added.
			instance.quantityText.text = itemID == "unlimited_lives_icon"
					? (quantity / 3600) + "h"
					: quantity.ToString();
			instance.icon.sprite = assetService.LoadAsset<Sprite>(itemID);

			return instance;
		}
	}
}
