/*
 * Win streak live-event popup with an animated character. Setup hides the info button outside the
 * Map scene, shows the action buttons only in it, and defers FinishSetup to the end of the frame.
 * FinishSetup pauses music, sets animator flags for the lose, max-tier or mid-tier state, and
 * plays the matching sounds. Display fades images, sprites and texts in after one frame. Close and
 * Affirmative fade them out before calling base actions that skip the animator. Music resumes on
 * close or continue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LiveEvents;
using LiveEvents.UI;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using WinStreak.Event;
using WinStreak.Sound;
using UnityEngine.SceneManagement;

namespace WinStreak.UI {
	public sealed class WinStreakPopup : LiveEventPopup {
		private const string CLOSE_CLICK = "Close";
		private const string MID_TIER = "MidTier";
		private const string MAX_TIER = "MaxTier";
		private const string LOSE_PROGRESS = "LoseProgress";
		/// <summary>
		/// Animator bool set true when the active scene is Map.
		/// </summary>
		private const string IN_LEVEL = "InMap";

		/// <summary>
		/// Copies of the animator bools written in FinishSetup. OnEnable pushes them back, because
		/// re-enabling an Animator normally resets its parameters to their defaults.
		/// </summary>
		private bool loseProgressValue = false;
		private bool inMapValue = false;
		private bool midTierValue = false;
		private bool maxTierValue = false;

		[SerializeField] private GameObject infoButton = null;
        [SerializeField] private Animator character = null;
        [SerializeField] private GameObject roseShower = null;
        [SerializeField] private TimedSoundDefinition loseSound = null;
        [SerializeField] private TimedSoundDefinition idleSound = null;
        [SerializeField] private List<TimedSoundDefinition> tierSounds = null;
        [SerializeField] private GameObject affirmativeButton = null;
        [SerializeField] private GameObject closeButton = null;
        [SerializeField] private GameObject textAffButton = null;

        /// <summary>
        /// Handle to the max-tier sound sequence so OnDestroy can stop it; PlayTiers clears it when
        /// done. The mid-tier sequence is not stored.
        /// </summary>
        private Coroutine thresholdSounds;
		private Image[] allImages;

		/// <summary>
		/// Fade's alpha curve and its duration in seconds. With a time of 0 or less, the fade loop
		/// is skipped and its final callback runs at once.
		/// </summary>
		public AnimationCurve curve;
		public float time;

        private Coroutine fadeCoroutine;

        private void Start() {
	        // Removed again either in EndGoalAnimation or in OnDestroy.
	        GlobalState.EventService.AddEventHandler<EndGoalAnimationEvent>(EndGoalAnimation);
        }

		public override void Display() {
			base.Display();
			// The fade-in starts one frame after the base Display; its stored handle lets Close or
			// Affirmative stop it partway.
			Util.FrameUtil.AfterFrames(1, () => {
				// The identity processor runs the curve forward. The spine renderer is shown only
				// after the fade-in ends.
				fadeCoroutine = StartCoroutine(Fade(
					(a) => a,
					() => { },
					() => ShowSpineRenderer(true)));
			});
		}

		public override void Close() {
			// Ignored while popup input is blocked.
			if(!GlobalState.Blockade.PopupInputBlocked) {
				// fadeCoroutine is set only one frame after Display, so it may still be null when
				// closing before then.
				if(this.fadeCoroutine != null) {
					StopCoroutine(this.fadeCoroutine);
				}
				// Passing 1-a runs the curve backward. The spine renderer is hidden before the
				// fade starts, and the base close runs only once the fade ends.
				StartCoroutine(Fade(
					(a) => 1-a,
					() => {
						this.ShowSpineRenderer(false);
					},
					() => base.CloseIgnoringAnimator()
				));
			}
		}

        private void ShowSpineRenderer(bool visible) {
            // Toggles the first MeshRenderer found on the character or its children.
            character.GetComponentInChildren<MeshRenderer>().enabled = visible;
        }

        /// <summary>
        /// Same fade-out path as Close, ending in the base affirmative action.
        /// </summary>
        public override void Affirmative() {
            if(!GlobalState.Blockade.PopupInputBlocked) {
				if(this.fadeCoroutine != null) {
					StopCoroutine(this.fadeCoroutine);
				}
				StartCoroutine(Fade(
					(a) => 1-a,
					() => {
						this.ShowSpineRenderer(false);
					},
					() => base.AffirmativeIgnoringAnimator()
				));
			}
        }

        public override void Setup(PopupConfig config) {
            Scene activeScene = SceneManager.GetActiveScene();
            if (activeScene.name != "Map") {
                infoButton.SetActive(false);
            }

            base.Setup(config);
            // FinishSetup reads this.Config, so it runs after base.Setup, at the end of the frame.
            Util.FrameUtil.AtEndOfFrame(FinishSetup);

            // The three action buttons appear only in the Map scene; inside a level the popup
            // shows none of them.
            bool inMap = (SceneManager.GetActiveScene().name == "Map");
            affirmativeButton.SetActive(inMap);
            closeButton.SetActive(inMap);
            textAffButton.SetActive(inMap);
        }

        public void LaunchInfoPopup() {
			// The info popup is queued in front, then this popup closes through its fade-out.
			GlobalState.PopupService.EnqueueInFront(new LiveEvents.UI.LiveEventPopupConfig {
				Type = PopupType.WinStreakInfo,
				eventKey = ((LiveEvents.UI.LiveEventPopupConfig) this.Config).eventKey
			});
			this.Close();
		}

		protected override void OnContinue() {
			// Undoes the PauseMusic in FinishSetup.
			GlobalState.SoundService.UnPauseMusic();
			base.OnContinue();
		}
		protected override void OnClose() {
			GlobalState.SoundService.UnPauseMusic();
			base.OnClose();
		}

        private void FinishSetup() {
            GlobalState.SoundService.PauseMusic();
            LiveEvent currentEvent = GlobalState.LiveEventService.GetWinStreak();

            bool inMap = (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map");
            character.SetBool(IN_LEVEL, inMap);
			inMapValue = inMap;

            // Order matters: a drop in progress wins first, then a full streak, then reaching the
            // first threshold. Example: with Progress 3, Target 5 and Thresholds[0].amount 2, the
            // mid-tier branch runs. Reaching it needs at least one threshold.
            if(currentEvent.PreviousProgress > currentEvent.Progress) {
            	character.SetBool(LOSE_PROGRESS, true);
                PlayDelayedSound(loseSound);
				loseProgressValue = true;
            } else if(currentEvent.Progress == currentEvent.Target) {
                // The shower waits for the animator's StartRoseShower state to dispatch its event.
                GlobalState.EventService.AddEventHandler<StartRoseShowerEvent>(StartRoseShower);
                character.SetBool(MAX_TIER, true);
				thresholdSounds = StartCoroutine(PlayTiers(GetThresholdForSound(currentEvent)));
				maxTierValue = true;
            } else if(currentEvent.Progress >= currentEvent.Thresholds[0].amount) {
                character.SetBool(MID_TIER, true);
				StartCoroutine(PlayTiers(GetThresholdForSound(currentEvent)));
				midTierValue = true;
            } else {
				PlayDelayedSound(idleSound);
            }

            // Once the event has run out of time, the info button is hidden even in Map.
            if (GlobalState.LiveEventService.Events[((LiveEvents.UI.LiveEventPopupConfig) this.Config).eventKey].TimeRemaining <= 0) {
                infoButton.SetActive(false);
			}
		}

        private void StartRoseShower() {
            // One-shot: unsubscribes before showing the shower.
            GlobalState.EventService.RemoveEventHandler<StartRoseShowerEvent>(StartRoseShower);
            roseShower.SetActive(true);
        }

        /// <summary>
        /// Returns the index of the last completed threshold, scanning from 0 up to the first
        /// incomplete one, clamped to 0..Count-1. Example: if thresholds 0 and 1 are complete and 2
        /// is not, t is 2 and the result is 1. If none are complete, the result is 0, so tier sound
        /// 0 still plays.
        /// </summary>
        private int GetThresholdForSound(LiveEvent currentEvent) {
            int t = 0;
            while (t < currentEvent.Thresholds.Count) {
                if (!currentEvent.IsThresholdComplete(t)) {
                    break;
                }
                t++;
            }
            return Math.Max(0, Math.Min(t-1, currentEvent.Thresholds.Count-1));
        }

        private void PlayDelayedSound(TimedSoundDefinition sound) {
            // The sound plays after its delay, while in PlayTiers the delay follows each sound.
            Util.FrameUtil.AfterDelay(sound.delay, () => global::Sound.PlaySoundEvent.Dispatch(sound.definition));
        }
        
        /// <summary>
        /// Plays tier sounds 0 to maxIndex in order, waiting each entry's delay after it;
        /// tierSounds needs at least maxIndex+1 entries.
        /// </summary>
        private IEnumerator PlayTiers(int maxIndex) {
            for(int index = 0;index <= maxIndex;index++) {
                global::Sound.PlaySoundEvent.Dispatch(tierSounds[index].definition);
                yield return new WaitForSeconds(tierSounds[index].delay);
            }
            thresholdSounds = null;
        }

		private void OnDestroy() {
            // Removes both subscriptions and stops the max-tier sound sequence if it is still
            // running.
            GlobalState.EventService.RemoveEventHandler<StartRoseShowerEvent>(StartRoseShower);
            GlobalState.EventService.RemoveEventHandler<EndGoalAnimationEvent>(EndGoalAnimation);
			if(this.thresholdSounds != null) {
				StopCoroutine(thresholdSounds);
			}
		}

		void OnEnable () {
			// Reapplies the cached flags; on the first enable they are all false.
			character.SetBool(MID_TIER, midTierValue);
			character.SetBool(MAX_TIER, maxTierValue);
			character.SetBool(LOSE_PROGRESS, loseProgressValue);
			character.SetBool(IN_LEVEL, inMapValue);
		}

        public override void DisableThemes() {
            if (roseShower != null) {
                roseShower.SetActive(false);
            }
        }
        
		/// <summary>
		/// Collects renderers once per fade, so children added during a fade keep their alpha. Each
		/// frame sets every Image, SpriteRenderer and Text alpha to
		/// curve(PercentageProcessor(elapsed/time)) and keeps RGB. Example: with time 0.5 and 0.4
		/// seconds elapsed, the input is 0.8 fading in and 0.2 fading out.
		/// </summary>
		private IEnumerator Fade(Func<float, float> PercentageProcessor, Action preCallback, Action postCallback) {
			UnityEngine.UI.Image[] allImages = this.GetComponentsInChildren<UnityEngine.UI.Image>();
			SpriteRenderer[] allSprites = this.GetComponentsInChildren<SpriteRenderer>();
			UnityEngine.UI.Text[] allText = this.GetComponentsInChildren<UnityEngine.UI.Text>();

			preCallback();

			float crrTime = 0;
			while (crrTime < time) {
				// Elapsed time is capped at time, so the last frame lands exactly on 1, or on 0
				// when the processor is reversed.
				crrTime = Mathf.Min(crrTime + Time.deltaTime, time);
				float timePercentage = crrTime / time;
				float percentage = PercentageProcessor(timePercentage);
				float alphaValue = curve.Evaluate(percentage);

				foreach (UnityEngine.UI.Image image in allImages) {
					Color color = image.color;
					color.a = alphaValue;
					image.color = color;
				}

				foreach (SpriteRenderer image in allSprites) {
					Color color = image.color;
					color.a = alphaValue;
					image.color = color;
				}

				foreach (UnityEngine.UI.Text image in allText) {
					Color color = image.color;
					color.a = alphaValue;
					image.color = color;
				}

				yield return null;
			}
			postCallback();
		}

		private void EndGoalAnimation() {
			// One-shot: unsubscribes, then calls base.Close, which skips this class's fade-out.
			GlobalState.EventService.RemoveEventHandler<EndGoalAnimationEvent>(EndGoalAnimation);
			base.Close();
		}
	}
}
