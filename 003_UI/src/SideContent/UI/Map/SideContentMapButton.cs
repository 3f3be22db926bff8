/*
 * A numbered button on the side-content map that mirrors the event's saved progress. Start derives
 * its numbers from the parent anchor's name, hides the button and listens for progress updates.
 * Each SetMapProgressEvent then decides whether the button is hidden, current or completed, and
 * whether the avatar should be placed on it. A progress-lost event sets a flag that makes later
 * avatar moves animate from the previous button.
 */
using LiveEvents.Events;
using UI.Popup;
using UnityEngine;
using UI.Map;
using State;

namespace SideContent.UI.Map
{
    /// <summary>
    /// A button for the SideContent event.
    /// </summary>
    public class SideContentMapButton : MapButton
    {
        [SerializeField]
        private GameObject checkIcon;

        private int eventProgressID;
        private bool progressLost = false;
        private GameObject birds;
        private Animator animator;
        
        public void SetBirds(GameObject birds)
        {
            this.birds = birds;
        }
        
        /// <summary>
        /// Clicks are dropped while any blockade blocks input, such as the avatar puff effect.
        /// </summary>
        public override void Click(string nextScene)
        {
            if (!GlobalState.Blockade.InputBlocked)
            {
                EnterLevelHelper.GoToLevel(levelNumber, levelType, levelAssetName);
            }
        }

        protected override void SetLevelNumberFromParent()
        {
            SideContentButtonAnchor sideContentParent = gameObject.GetComponentInParent<SideContentButtonAnchor>();
            string parentName = sideContentParent.gameObject.name;
            // Convert.ToInt32 throws FormatException when the anchor's name is not an integer.
            // Example: an anchor named "12" gives eventProgressID 11, levelNumber 2 and the Roman
            // numeral for 12 as the button text.
            int actualNumber = System.Convert.ToInt32(parentName);
            eventProgressID = actualNumber - 1;
            levelNumber = actualNumber - 10;
            levelAssetName = SideContentHelper.AssetNameForLevel(levelNumber);
            buttonText.text = RomanLevelNumbers.ToRoman(actualNumber);
            animator = gameObject.GetComponent<Animator>();
        }

        private void Start()
        {
            SetLevelNumberFromParent();
            DeactivateButton();
            var eventService = GlobalState.EventService;
            eventService.AddEventHandler<SetMapProgressEvent>(OnSetEventProgress);
            eventService.AddEventHandler<MapProgressLostEvent>(OnProgressLost);
        }

        private void OnProgressLost(MapProgressLostEvent gameEvent)
        {
            progressLost = true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GlobalState.EventService.RemoveEventHandler<SetMapProgressEvent>(OnSetEventProgress);
            GlobalState.EventService.RemoveEventHandler<MapProgressLostEvent>(OnProgressLost);
        }

        private void OnSetEventProgress(SetMapProgressEvent gameEvent)
        {
            // Buttons ahead of the saved progress fall to the else branch, where they are reset
            // and hidden.
            if (gameEvent.progress >= eventProgressID)
            {
                buttonIcon.enabled = true;
                button.interactable = false;
                //Progress is one off from the level that the button represents, so either do a
                //little bit of setup or destroy the button.
                if (gameEvent.complete || gameEvent.progress == eventProgressID) //Make the current and complete levels buttons clickable.
                {
                    //Activate the button's position on the map.
                    button.interactable = true;
                    // ActivateCheck(false) also turns the birds off when a check icon exists, so
                    // ActivateBirds(true) must come after it for the birds to end up shown.
                    ActivateCheck(false);
                    ActivateBirds(true);
                }
                // When the event is complete, progress is one past the last level, so one is
                // subtracted to find the button the avatar stands on. Example: progress 12 with
                // complete set gives actualProgress 11, which is the button with eventProgressID
                // 11.
                int actualProgress = gameEvent.complete ? gameEvent.progress - 1 : gameEvent.progress;
                if (actualProgress == eventProgressID)
                {
                    if (gameEvent.initializer) //For first-run initialization, just put the avatar in the right spot with no animation.
                    {
                        RegisterPreviousMax();
                        GlobalState.EventService.Dispatch(new SetPlayerAvatarPositionEvent(null, transform as RectTransform));
                    }
                    //Otherwise, position the avatar and set animation stuff up for the action of when the bar animates and you reset event progress
                    else
                    {
                        RectTransform previousTransform = null;
                        // The avatar animates from the previous button when the event is not
                        // complete or progress was lost; otherwise it appears here with no
                        // starting point.
                        if (!gameEvent.complete || progressLost)
                        {
                            previousTransform = GetPreviousButton() as RectTransform;
                        }
                        GlobalState.EventService.Dispatch(new SetPlayerAvatarPositionEvent(previousTransform, transform as RectTransform));
						
                    }
                }
                // Completed look: this covers buttons behind the avatar and, once the event is
                // complete, every reached button including the avatar's own.
                if (actualProgress > eventProgressID || gameEvent.complete)
                {
                    buttonIcon.enabled = true;
                    button.interactable = false;
                    // SHOW INACTIVE VISUAL
                    animator.SetTrigger("Complete");
                    ActivateCheck(true);
                }
            }
            else
            {
                animator.ResetTrigger("Complete");
                ActivateCheck(false);
                DeactivateButton();   
            }
        }
        private void ActivateCheck(bool active)
        {
            if (checkIcon != null)
            {
                checkIcon.SetActive(active);
                ActivateBirds(active);
            }
        }
        
        private void ActivateBirds(bool active)
        {
            if (birds != null)
            {
                birds.SetActive(active);
            }
        }
    }
}
