/*
 * Shows the reward chest inside the claim popup. Setup creates the chest prefab picked by
 * threshold and shows the open button. Open subscribes to animation completion, plays the chest
 * sound, fires the "Open" trigger and hides the button. When the chest's own animation reports
 * completion, the handler unsubscribes and tells the parent popup, which goes on to the claimed
 * popup.
 */
using System.Collections.Generic;
using Animation;
using LiveEvents.LevelUpChallenge.UI.Rewards;
using Sound;
using UnityEngine;

namespace LiveEvents.LevelUpChallenge.UI.Rewards
{
    public class LevelUpChallengeRewardChestContainer : MonoBehaviour
    {
        private const string OPEN_CHEST_TRIGGER = "Open";
        private const string OPEN_CHEST_SOUND = "ChestOpen";

        /// <summary>
        /// Serialized, but Setup overwrites it with the popup that owns this container.
        /// </summary>
        [SerializeField] private LevelUpChallengeRewardClaimPopup parentPopup;
        [SerializeField] private List<GameObject> rewardPrefabsList;
        [SerializeField] private GameObject openButton;

        /// <summary>
        /// Kept unclamped, so OnOpenComplete reports the real threshold rather than the prefab
        /// index.
        /// </summary>
        private int threshold;
        /// <summary>
        /// The object whose animation completion ends the opening; completion events from other
        /// objects are ignored.
        /// </summary>
        private GameObject blockingAnimation;
        private GameObject chest;

        public void Setup(LevelUpChallengeRewardClaimPopup parentPopup, int threshold)
        {
            this.parentPopup = parentPopup;
            this.threshold = threshold;

            CreateChest(threshold);
            DisplayButtons();
        }

        /// <summary>
        /// Setup must run first, since chest is created there.
        /// </summary>
        public void Open()
        {
            // Subscribed before the trigger fires, so the completion event can't be missed.
            GlobalState.EventService.AddEventHandler<AnimationCompleteEvent>(OnOpenComplete);
            PlaySoundEvent.Dispatch(GlobalState.AssetService.LoadAsset<SoundDefinition>(OPEN_CHEST_SOUND));
            blockingAnimation = chest;
            chest.GetComponent<Animator>().SetTrigger(OPEN_CHEST_TRIGGER);
            HideButtons();
        }

        private void CreateChest(int threshold)
        {
            // Removes a chest from an earlier Setup, so at most one chest exists.
            if (chest != null)
            {
                Destroy(chest);
            }

            // Only this local copy is clamped: with 3 prefabs, threshold 5 uses prefab index 2
            // while the field stays 5.
            if (threshold >= rewardPrefabsList.Count)
            {
                threshold = rewardPrefabsList.Count - 1;
            }

            // Created as a child of this object, keeping the prefab's local placement.
            chest = Instantiate(rewardPrefabsList[threshold], transform, false);
        }

        private void OnOpenComplete(AnimationCompleteEvent gameEvent)
        {
            // Filters the shared AnimationCompleteEvent so only the chest's own animation
            // completes the opening.
            if (gameEvent.gameObject == blockingAnimation)
            {
                GlobalState.EventService.RemoveEventHandler<AnimationCompleteEvent>(OnOpenComplete);
                parentPopup.OnChestOpen(threshold);
            }
        }

        private void HideButtons()
        {
            openButton.gameObject.SetActive(false);
        }

        private void DisplayButtons()
        {
            openButton.gameObject.SetActive(true);
        }
    }
}
