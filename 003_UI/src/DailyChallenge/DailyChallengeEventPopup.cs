/*
 * Builds the main daily challenge screen and drives the bird and hammer controller. For each level
 * it shows either a first-place highlight or the user's and top scores, and places player avatars
 * at heights scaled by score against the team's top score. When the event ends it either queues
 * the rewards-calculation popup first or goes straight to the claim layout. While child popups are
 * open, noClose makes Close do nothing. Those popups also move the controller object to layer 0,
 * and their callbacks put it back on 31. EventPopupShowed on the service is set in Setup and
 * Display and cleared in Close and Hide.
 */
using System.Collections.Generic;
using DailyChallenge;
using LiveEvents.DailyChallenge.UI;
using CRM.Placement;
using Android;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace DailyChallenge {
    public sealed class DailyChallengeEventPopup : Popup {

        [SerializeField] private CanvasGroup eventLayer;
        [SerializeField] private CanvasGroup claimLayer;

        [SerializeField] private GameObject infoButton;
        [SerializeField] private GameObject closeButton;
        [SerializeField] private GameObject claimParticles;

        /// <summary>
        /// These per-level lists are indexed by level index in Setup, Display and
        /// SetupPlayersAvatars, so each needs at least NumberOfLevels() entries.
        /// </summary>
        [SerializeField] private List<RectTransform> otherPlayersAvatarsContainers;
        [SerializeField] private List<RectTransform> UserAvatarContainers;
        [SerializeField] private GameObject userAvatarPrefab;
        [SerializeField] private GameObject otherPlayerAvatarPrefab;
        [SerializeField] private List<Text> firstPlaceScores;
        [SerializeField] private List<Text> userScores;
        [SerializeField] private List<Animator> levelsAnimators;

        [SerializeField] private GameObject cooldownTimer;

        [SerializeField] private GameObject eventLayerClaimButton;
        [SerializeField] private GameObject endEventButton;
        [SerializeField] private Button claimLayerClaimButton;

        [SerializeField] private List<GameObject> firstPlaceRewardsLights;
        [SerializeField] private List<Text> userScoresWhenInFirstPlace;
        [SerializeField] private List<GameObject> scores;
        [SerializeField] private List<GameObject> scoresWhenInFirstPlace;

        [SerializeField] public DailyChallengeWoodstockController woodstockController;
        [SerializeField] private DailyChallengeClaimRewardsGrid rewardsGrid;
        /// <summary>
        /// While true, Close returns without closing. It is set by OnSpeedUpButtonClick or NoClose
        /// and cleared by the lunch break and intro popups' callbacks.
        /// </summary>
        public bool noClose = false;
        /// <summary>
        /// When true, Close also removes the live event menu popup. Setup resets it to false each
        /// time.
        /// </summary>
        public bool closeParent = false;

        [SerializeField] private List<DailyChallengeLevelButton> levelButtons;

        public override void Setup(PopupConfig genericConfig) {
            base.Setup(genericConfig);

            GlobalState.DailyChallengeService.EventPopupShowed = true;

            var dailyChallengeService = GlobalState.DailyChallengeService;
            closeParent = false;
            for (var i = 0; i < dailyChallengeService.NumberOfLevels(); i++) {
                 {
                    // The user counts as first when their total ties or beats the top total and is
                    // above zero. For example, 5 against 5 lights the level, but 0 against 0 falls
                    // to the else branch, so an unplayed level never shows as won.
                    if (dailyChallengeService.TotalBirdsRescued(i) >= dailyChallengeService.TopBirdsRescued(i) && dailyChallengeService.TotalBirdsRescued(i) != 0) {
                         {
                            firstPlaceRewardsLights[i].SetActive(true);
                            userScoresWhenInFirstPlace[i].text = dailyChallengeService.TotalBirdsRescued(i).ToString();
                            scoresWhenInFirstPlace[i].SetActive(true);
                            scores[i].SetActive(false);
                            levelsAnimators[i].SetBool("LevelPlayed", true);
                            SetCrazyLightsOn(levelsAnimators[i]);
                        }
                    } else {
                        // A top score of zero leaves the first-place label with whatever text it
                        // already had.
                        if (dailyChallengeService.TopBirdsRescued(i) > 0)
                            firstPlaceScores[i].text = dailyChallengeService.TopBirdsRescued(i).ToString();
                        userScores[i].text = dailyChallengeService.TotalBirdsRescued(i).ToString();
                    }
                }

                // Avatars are built for every level, in both branches, using the same NewHighscore
                // flag for each level; SetupPlayersAvatars animates only the last level played.
                SetupPlayersAvatars(dailyChallengeService, i, dailyChallengeService.NewHighscore);
            }

            if (dailyChallengeService.IsOnCooldown) {
                // A value of -1 means there is no fresh result to animate. Otherwise the hit or
                // miss sequence plays after a delay. NewHighscore and LastLevelPlayed are passed
                // before the three fields are reset to -1, -1 and false, so reopening the popup
                // shows the static cooldown instead of replaying the result.
                if (dailyChallengeService.BirdsRescuedOnPreviousPlay != -1) {
                    FrameUtil.AfterDelay(1, () => {
                        woodstockController.OnHighstrikerMatchResult(dailyChallengeService.NewHighscore, dailyChallengeService.LastLevelPlayed, () => {
                            // This callback is called AFTER the start of the cooldown
                            // so that it looks better for the users.
                            if (!dailyChallengeService.EventEnded)
                                cooldownTimer.SetActive(true);
                        });
                        dailyChallengeService.BirdsRescuedOnPreviousPlay = -1;
                        dailyChallengeService.LastLevelPlayed = -1;
                        dailyChallengeService.NewHighscore = false;
                    });
                } else {
                    // No fresh result during cooldown: the recovery animation is shown frozen, and
                    // the timer appears unless the event has ended.
                    woodstockController.ShowCooldown();
                    if (!dailyChallengeService.EventEnded)
                        cooldownTimer.SetActive(true);
                }
            } else {
                // Outside cooldown the bird loops its idle animation.
                woodstockController.ShowIdle();
                if (!dailyChallengeService.EventEnded)
                    cooldownTimer.SetActive(true);
            }
        }

        public override void Display() {
            base.Display();

            // This makes sure that avatar animation is played after user closes this popup and opens again BEFORE the event ends!
            for (var i = 0; i < GlobalState.DailyChallengeService.NumberOfLevels(); i++) {
                // Levels below maxLevel are flagged as played. For example, a maxLevel of 2 sets
                // the flag on levels 0 and 1.
                if (i < GlobalState.User.dailyChallengeHandler.current.maxLevel) {
                    levelsAnimators[i].SetBool("LevelPlayed", true);
                }
            }
            
            // Covers the event ending while this popup was closed or hidden, so the end-of-event
            // layout is applied on display.
            if (GlobalState.DailyChallengeService.EventEnded)
                OnEventEnded();

            GlobalState.DailyChallengeService.EventPopupShowed = true;
        }

        public void OnInfo() {
            // A non-empty affirmative list makes the intro popup label its button as close and
            // simply close, instead of queuing this popup again. Both callbacks re-check
            // EventEnded, because the event can end while the intro is open.
            GlobalState.PopupService.EnqueueInFrontAux(new GenericPopupConfig {
                Type = PopupType.DailyChallengeIntro,
                affirmativeActions = new List<System.Action> { () => {
                        if (GlobalState.DailyChallengeService.EventEnded)
                            OnEventEnded();
                    }
                },
                closeActions = new List<System.Action> {() => {
                        woodstockController.gameObject.SetLayer(31);
                        noClose = false;
                        if (GlobalState.DailyChallengeService.EventEnded)
                            OnEventEnded();
                    }
                }
            });
            // Moved to layer 0 while the intro is up; the intro's close action restores layer 31.
            woodstockController.gameObject.SetLayer(0);
        } 

        public void OnClaim() {
            GlobalState.EventService.AddEventHandler<DailyChallengeRewardsClaimedEvent>(OnClaimedRewardsResponse);
            // The claim button stays disabled until the response arrives, and both outcomes close
            // the popup.
            claimLayerClaimButton.interactable = false;
            GlobalState.DailyChallengeService.ClaimFinalReward();
        }

        private void OnClaimedRewardsResponse(DailyChallengeRewardsClaimedEvent dailyChallengeRewardsClaimedEvent) {
            GlobalState.EventService.RemoveEventHandler<DailyChallengeRewardsClaimedEvent>(OnClaimedRewardsResponse);
            if (dailyChallengeRewardsClaimedEvent.success) {
                Close();
            } else {
                Close();
            }
        }

        public void OnCooldownFinished() {
            // Ignored after the event ends, so the end-of-event layout is not overwritten by the
            // idle animation or the timer.
            if (!GlobalState.DailyChallengeService.EventEnded) {
                woodstockController.OnCooldownEnded();
                cooldownTimer.SetActive(false);
            }
        }

        /// <summary>
        /// Swaps layers through the canvas groups: alpha hides or shows each layer, and
        /// interactable and blocksRaycasts stop the hidden layer from taking input.
        /// </summary>
        public void ShowRewardsLayer() {
            var dailyChallengeService = GlobalState.DailyChallengeService;

            // Hide first layer
            eventLayer.alpha = 0;
            eventLayer.interactable = false;
            eventLayer.blocksRaycasts = false;
            claimParticles.SetActive(true);



            // Show second layer
            claimLayer.alpha = 1;
            claimLayer.interactable = true;
            claimLayer.blocksRaycasts = true;
        }

        /// <summary>
        /// Builds the end-of-event layout, hiding the timer, the info button and the close button.
        /// When a prize was won, the grid is filled and the claim button shown, and the back-button
        /// close handler is removed. With no prize, only the end-event button appears. Level
        /// buttons are disabled in both cases.
        /// </summary>
        private void ClaimLayer() {
            woodstockController.gameObject.SetLayer(0);
            cooldownTimer.SetActive(false);
            infoButton.SetActive(false);
            closeButton.SetActive(false);

            if (GlobalState.DailyChallengeService.HasWonAnyPrize()) {
                rewardsGrid.PopulateRewards();
                eventLayerClaimButton.SetActive(true);
                GlobalState.EventService.RemoveEventHandler<AndroidBackButtonEvent>(Close);
            } else {
                endEventButton.SetActive(true);
            }

            foreach (DailyChallengeLevelButton levelButton in levelButtons) {
                levelButton.SetInteractable(false);
            }
        }

        public void OnEventEnded() {
            // If rewards are not yet checked, the calculation popup goes in front with the back
            // key ignored, and ClaimLayer runs from its close action. Otherwise the layout is
            // applied at once.
            if (!GlobalState.DailyChallengeService.RewardsChecked()) {
                GlobalState.PopupService.EnqueueInFrontAux(new GenericPopupConfig {
                    Type = PopupType.DailyChallengeCalculateRewards,
                    IgnoreBackKey = true,
                    closeActions = new List<System.Action>{
                        () => ClaimLayer()
                    }
                });

                woodstockController.gameObject.SetLayer(0);
            } else {
                ClaimLayer();
            }
        }

        public void OnEndEvent() {
            // Closes without running close callbacks, then moves the current event id to previous
            // and clears the current one.
            CloseWithNoCallbacks();

            GlobalState.User.dailyChallengeAuxHandler.previousEventID = GlobalState.User.dailyChallengeAuxHandler.currentEventID;
            GlobalState.User.dailyChallengeAuxHandler.currentEventID = string.Empty;
        }

        /// <summary>
        /// Each avatar's height is its score scaled to the container height against the team's top
        /// score. For example, a height of 300, a top of 20 and a score of 10 give an offset of
        /// 150. A top score of 0 puts every avatar at 0 and skips the division.
        /// </summary>
        private void SetupPlayersAvatars(Service.DailyChallengeService dailyChallengeService, int levelIndex, bool newPlayerHighscore = false) {
            GameObject avatar;
            int teamHighestScore = dailyChallengeService.TopBirdsRescued(levelIndex);
            RectTransform avatarContainer = otherPlayersAvatarsContainers[levelIndex];
            float avatarsContainerHeight = avatarContainer.rect.height;
            foreach (DailyChallengeUser player in dailyChallengeService.Positions[levelIndex]) {

                
                // Reference comparison against the service's user object picks out the local
                // player.
                bool isUser = player == dailyChallengeService.User;
                // This checks the local user's progress, not the current player's. As a result,
                // when the user has not reached this level, every avatar on it, including other
                // players', gets the inactive colour at the end of the loop.
                bool userPlayedLevel = GlobalState.User.dailyChallengeHandler.current.maxLevel > levelIndex;

                float scoreRelativeToTopScoreFromTeam;
                int playerScore;
                if (teamHighestScore == 0) {
                    scoreRelativeToTopScoreFromTeam = 0;
                } else {
                    playerScore = dailyChallengeService.TotalBirdsRescued(levelIndex, player);
                    scoreRelativeToTopScoreFromTeam = playerScore * avatarsContainerHeight / teamHighestScore;
                }

                // The user's avatar goes in its own container, and only once the user has played
                // the level; otherwise the user is skipped entirely.
                if (isUser) {
                    if (userPlayedLevel) {
                        avatar = Instantiate(userAvatarPrefab, UserAvatarContainers[levelIndex]);
                    } else {
                        continue;
                    }
                } else {
                    avatar = Instantiate(otherPlayerAvatarPrefab, otherPlayersAvatarsContainers[levelIndex]);
                }

                // Only the user's avatar on the level just played with a new highscore is
                // animated: after a 2-second delay it rises over 0.2 with a back-out ease, then
                // shows the highscore feedback. Every other avatar is placed at once.
                if (isUser && newPlayerHighscore != false && levelIndex == dailyChallengeService.LastLevelPlayed) {
                    Go.to((avatar.transform as RectTransform), 0.2f, new GoTweenConfig()
                        .anchoredPosition(new Vector2(0, scoreRelativeToTopScoreFromTeam))
                        .setDelay(2f)
                        .setEaseType(GoEaseType.BackOut)
                        .onComplete(avatar.GetComponent<DailyChallengeAvatar>().ShowHighscoreFeedback)).play();
                } else {
                    (avatar.transform as RectTransform).anchoredPosition = new Vector2(0, scoreRelativeToTopScoreFromTeam);
                }

                DailyChallengeAvatar dailyChallengeAvatarScript = avatar.GetComponent<DailyChallengeAvatar>();
                dailyChallengeAvatarScript.SetPortrait(dailyChallengeService.GetPortrait(player));
                if (!userPlayedLevel) {
                    dailyChallengeAvatarScript.SetInactiveColor();
                }
            }
        }

        public void OnSpeedUpButtonClick() {
            // Only acts during cooldown. noClose keeps this popup from closing while the lunch
            // break popup is in front.
            if (GlobalState.DailyChallengeService.IsOnCooldown) {
                noClose = true;
                woodstockController.gameObject.SetLayer(0);
                GlobalState.PopupService.EnqueueInFrontAux(new GenericPopupConfig {
                    Type = PopupType.DailyChallengeLunchBreak,
                    affirmativeActions = new List<System.Action> {() => {
                            woodstockController.gameObject.SetLayer(31);
                            // Completing the cooldown is delayed slightly after the layer is
                            // restored. Both callbacks restore layer 31 and clear noClose.
                            FrameUtil.AfterDelay(0.3f, () => {
                                GlobalState.DailyChallengeService.OnCooldownComplete();
                            });
                            noClose = false;
                        }
                    },
                    closeActions = new List<System.Action> {() => {
                            woodstockController.gameObject.SetLayer(31);
                            noClose = false;
                        }
                    }
                });
            }
        }

         private void SetCrazyLightsOn(Animator anim) {
            // Sets the level win flag a moment after LevelPlayed was set in Setup.
            FrameUtil.AfterDelay(0.3f, () => {
                anim.SetBool("LevelWin", true);
            });
        }

        public void NoClose(bool value) {
            noClose = value;
        }

        public override void Close() {
            // When noClose is set the call is dropped entirely, including clearing
            // EventPopupShowed.
            if (!noClose) {
                base.Close();
                GlobalState.DailyChallengeService.EventPopupShowed = false;
                if (closeParent)
                GlobalState.PopupService.RemovePopupByType(PopupType.LiveEventMenu);
            }
        }

        /// <summary>
        /// Clears the shown flag whenever the popup is hidden, whatever noClose is.
        /// </summary>
        public override void Hide(System.Action<AbstractGoTween> callback, bool ignoreAnimator = false) {
            base.Hide(callback, ignoreAnimator);

            GlobalState.DailyChallengeService.EventPopupShowed = false;
        }
    }
}
