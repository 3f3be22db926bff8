/*
 * One item tile in a carousel card, showing a complete mark, a progress count, an icon and an
 * animator driven by the item's quality.
 */
using UnityEngine;
using UnityEngine.UI;
using Collectables.Model;
using Service;

namespace Collectables.UI
{
    public class CarouselEntryItem : EntryItem
    {
        private const string ANIMATOR_REWARD_TYPE = "rewardType";

        [SerializeField] private Text progressText;
        [SerializeField] private Image icon;
        [SerializeField] private Animator attachedAnimator;
        private int rewardType;

        public override void Setup(ItemInfo item)
        {
            base.Setup(item);
            rewardType = (int)item.Quality;
            // For example, 3 collected out of 5 needed reads "3/5".
            progressText.text = string.Format("{0}/{1}", item.CurrentQuantity, item.TargetQuantity);
            attachedAnimator.SetInteger(ANIMATOR_REWARD_TYPE, rewardType);
        }

        public void SetSprite(Sprite sprite)
        {
            icon.sprite = sprite;
        }

		/// <summary>
		/// The quality is kept in rewardType so the animator parameter is set again every time the
		/// tile is enabled.
		/// </summary>
		void OnEnable()
		{
            attachedAnimator.SetInteger(ANIMATOR_REWARD_TYPE, rewardType);
		}
	}
}
