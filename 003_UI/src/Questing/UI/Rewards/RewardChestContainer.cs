/*
 * Shows the chest prefab that a quest rating selects and, on Open, plays its sound and animation,
 * then reports the rating to the parent popup's OnChestOpen once that chest's animation completes.
 * Setup must run before Open, which uses the parent and chest that Setup stores.
 */
using System.Collections.Generic;
using Animation;
using UnityEngine;

namespace Questing.UI.Rewards
{
    /// <summary>
    /// Shows the chest of the quest's chest rating and plays its opening; when the opening
    /// animation completes, the popup opens the chest (rolls and shows the rewards).
    /// </summary>
    public class RewardChestContainer : MonoBehaviour
    {
        private const string OPEN_CHEST_TRIGGER = "Open";
        private const string OPEN_CHEST_SOUND = "ChestOpen";

        /// <summary>
        /// One chest prefab per QuestRatingType, in the enum's order.
        /// </summary>
        [SerializeField] private List<GameObject> chestPrefabs = default;
        [SerializeField] private GameObject openButton = default;

        private QuestsRewardPopup parentPopup;
        private QuestRatingType rating;
        private GameObject chest;

        public void Setup(QuestsRewardPopup parentPopup, QuestRatingType rating)
        {
            this.parentPopup = parentPopup;
            this.rating = rating;
            // A chest from an earlier Setup is destroyed so only one shows.
            if (this.chest != null)
            {
                Destroy(this.chest);
            }
            // Ratings beyond the list use the last prefab, e.g. rating 4 with three prefabs gives
            // index 2; an empty list gives -1 and no chest.
            int index = Mathf.Min((int)rating, this.chestPrefabs.Count - 1);
            this.chest = index >= 0 ? Instantiate(this.chestPrefabs[index], this.transform, false) : null;
            this.openButton.SetActive(true);
        }

        public void Open()
        {
            this.openButton.SetActive(false);
            // Without a chest there is nothing to animate, so the popup is told at once.
            if (this.chest == null)
            {
                this.parentPopup.OnChestOpen(this.rating);
                return;
            }
            GlobalState.EventService.AddEventHandler<AnimationCompleteEvent>(this.OnOpenComplete);
            Sound.PlaySoundEvent.Dispatch(GlobalState.AssetService.LoadAsset<Sound.SoundDefinition>(OPEN_CHEST_SOUND));
            this.chest.GetComponent<Animator>().SetTrigger(OPEN_CHEST_TRIGGER);
        }

        private void OnOpenComplete(AnimationCompleteEvent gameEvent)
        {
            // Every AnimationCompleteEvent reaches this handler, so only this chest's counts;
            // unsubscribing then makes OnChestOpen run once per Open.
            if (gameEvent.gameObject == this.chest)
            {
                GlobalState.EventService.RemoveEventHandler<AnimationCompleteEvent>(this.OnOpenComplete);
                this.parentPopup.OnChestOpen(this.rating);
            }
        }
    }
}
