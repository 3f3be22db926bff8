/*
 * Shows one item's progress as current over target, sets its icon, and feeds the item's quality to
 * an animator as an integer.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Collectables.UI {

	public class CarouselEntryItem : EntryItem {

		private const string ANIMATOR_REWARD_TYPE = "rewardType";

		[SerializeField] private Text progressText;
		[SerializeField] private Image icon;
		[SerializeField] private Animator attachedAnimator;

		private int rewardType;

		public override void Setup(ItemInfo item) {
			base.Setup(item);
			rewardType = (int)item.Quality;
			// For example, 3 of 5 collected shows as "3/5".
			progressText.text = string.Format("{0}/{1}", item.CurrentQuantity, item.TargetQuantity);
			attachedAnimator.SetInteger(ANIMATOR_REWARD_TYPE, rewardType);
		}


		public void SetSprite(Sprite sprite) {
			icon.sprite = sprite;
		}

		/// <summary>
		/// The carousel entry toggles the row's object on selection, and Unity animators drop
		/// parameter values when disabled, so the stored value is set again here.
		/// </summary>
		private void OnEnable() {
			attachedAnimator.SetInteger(ANIMATOR_REWARD_TYPE, rewardType);
		}

	}
}
