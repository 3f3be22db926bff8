/*
 * Drives one numbered step button on the side-content map. Its step comes from the parent anchor's
 * name, and it starts deactivated. SetMapProgressEvent makes it show, lock, check or hide itself
 * and move the avatar to it. MapProgressLostEvent only records that a loss happened. The check
 * icon and win birds follow the same state.
 */
using System;
using LiveEvents;
using UI.Map;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace SideContent.UI.Map {
    public class SideContentMapButton : MapButton {
        /// <summary>
        /// Zero-based step index: an anchor named "3" gives 2.
        /// </summary>
        private int eventProgressID;
        /// <summary>
        /// Only OnMapProgressLost sets this and nothing clears it. Once set, later avatar moves
        /// start from the previous button even on a completed event.
        /// </summary>
        private bool progressLost = false;
        private GameObject birds;
        private Animator animator;
        [SerializeField] private GameObject checkIcon;

        public void SetBirds(GameObject birds) {
            this.birds = birds;
        }

        public override void Click(string nextScene) {
            // Clicks are ignored while any blockade holds input, such as the poof animation.
            if(!GlobalState.Blockade.InputBlocked) {
                EnterLevelHelper.GoToLevel(levelNumber, levelType, levelAssetName, 0, PopupType.None);
            }
        }

        protected override void SetLevelNumberFromParent() {
            SideContentButtonAnchor buttonAnchor = gameObject.GetComponentInParent<SideContentButtonAnchor>();
            string name = buttonAnchor.gameObject.name;
            int nameNumber = Convert.ToInt32(name);

            eventProgressID = nameNumber - 1;
            levelNumber = nameNumber + SideContentLevel.levelOffset;
            levelAssetName = SideContentHelper.AssetNameForLevel(levelNumber);
            buttonText.text = RomanLevelNumbers.ToRoman(nameNumber);
            animator = gameObject.GetComponent<Animator>();
        }

        private void Start() {
            // The parent anchor must exist and be named with an integer, or Convert throws here.
            SetLevelNumberFromParent();
            DeactivateButton();
            var eventService = GlobalState.EventService;

            eventService.AddEventHandler<SetMapProgressEvent>(OnSetEventProgress);
            eventService.AddEventHandler<MapProgressLostEvent>(OnMapProgressLost);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GlobalState.EventService.RemoveEventHandler<SetMapProgressEvent>(OnSetEventProgress);
            GlobalState.EventService.RemoveEventHandler<MapProgressLostEvent>(OnMapProgressLost);
        }

        private void OnMapProgressLost(MapProgressLostEvent gameEvent) {
            progressLost = true;
        }

        private void OnSetEventProgress(SetMapProgressEvent gameEvent) {
			// Steps at or below the current progress are shown. Only the current step is clickable,
			// and no step once the event is complete: the completion check below turns it off again.
			if(gameEvent.progress >= eventProgressID) {
				buttonIcon.enabled = true;
                button.interactable = false;
                if(gameEvent.complete || gameEvent.progress == eventProgressID) {
                    button.interactable = true;
                    ActivateCheck(false);
                    ActivateBirds(true);
				}

                // For a completed event the avatar goes to step progress - 1 instead of progress.
                // For example, complete with progress 5 targets the button whose eventProgressID
                // is 4.
                int movePlayer = gameEvent.complete ? gameEvent.progress - 1 : gameEvent.progress;
                if(movePlayer == eventProgressID) {
                    // The initializer case places the avatar directly with no start point.
                    // Otherwise the avatar walks from the previous button, unless the event is
                    // complete and no loss was recorded.
                    if(gameEvent.initializer) {
                        RegisterPreviousMax();
                        GlobalState.EventService.Dispatch<SetPlayerAvatarPositionEvent>(new SetPlayerAvatarPositionEvent(null, transform as RectTransform));
                    }
                    else {
                        RectTransform startTransform = null;
                        if(!gameEvent.complete || progressLost) {
                            startTransform = GetPreviousButton() as RectTransform;
                        }
                        GlobalState.EventService.Dispatch<SetPlayerAvatarPositionEvent>(new SetPlayerAvatarPositionEvent(startTransform, transform as RectTransform));
                    }
                }

                // Steps before the avatar's step, and every reached step once the event is
                // complete, show as done: not clickable, check shown and the Complete animation
                // triggered.
                if(movePlayer > eventProgressID || gameEvent.complete) {
                    buttonIcon.enabled = true;
                    button.interactable = false;
                    animator.SetTrigger("Complete");
                    ActivateCheck(true);
                }
            }
            else {
                // Steps above the progress are reset, which covers the drop to 0 after a loss.
                animator.ResetTrigger("Complete");
                ActivateCheck(false);
                DeactivateButton();
            }
        }

        private void ActivateCheck(bool active) {
		    // Birds go on and off with the check only when a check icon is assigned.
		    if(checkIcon != null){
			    checkIcon.SetActive(active);
				ActivateBirds(active);
			}
        }

        private void ActivateBirds(bool active) {
            if(birds != null) {
                birds.SetActive(active);
            }
        }
    }
}
