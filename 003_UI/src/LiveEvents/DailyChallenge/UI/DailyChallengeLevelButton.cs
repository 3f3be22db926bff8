/*
 * Drives one level button in the daily challenge event popup: the button is enabled only while the
 * event has time left and the player has reached its level. A click moves the parent popup's
 * woodstockController object to the Default layer. If the popup's noClose flag is clear, the click
 * then queues either the cooldown popup or the pre-level popup. Those popups' actions move the
 * object back to the GUI layer, release noClose, or close the parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DailyChallenge;

namespace LiveEvents.DailyChallenge.UI
{
    public class DailyChallengeLevelButton : MonoBehaviour
    {
        /// <summary>
        /// Default asset key prefix; the level number is appended to it.
        /// </summary>
        public const string RESOURCE_PREFIX = "Level_DC_";

        [SerializeField]
        private global::UI.Popup.Popup parentPopup;
        [SerializeField]
        private int levelNumber;
        [SerializeField]
        private Button button;
        [SerializeField]
        private Text buttonText;

        private void Start()
        {
            ActivateButton();
        }

        public void ActivateButton()
        {
            // With maxLevel 2, a button whose levelNumber is 3 stays disabled; so does every
            // button once TimeRemaining reaches 0.
            if (GlobalState.DailyChallengeService.TimeRemaining == 0 || GlobalState.User.dailyChallengeHandler.current.maxLevel < levelNumber)
            {
                SetInteractable(false);
            }
            else
            {
                SetInteractable(true);
            }
        }

        public void SetInteractable(bool interactable)
        {
            button.interactable = interactable;
        }

        /// <summary>
        /// The layer change below happens on every click, even when noClose blocks the rest.
        /// </summary>
        public void OnClick() {
            DailyChallengeEventPopup popup = parentPopup.GetComponent<DailyChallengeEventPopup>();

            (parentPopup as DailyChallengeEventPopup).woodstockController.gameObject.SetLayer((int)LayerIndex.Default);
            if (!popup.noClose) {
                if (GlobalState.DailyChallengeService.IsOnCooldown) {
                    // Display lunch break popup
			        GlobalState.PopupService.EnqueueInFrontAux(new global::UI.Popup.GenericPopupConfig {
				        Type = global::UI.Popup.PopupType.DailyChallengeLunchBreak,
				        affirmativeActions = new List<Action> {
					        () => {
						        (parentPopup as DailyChallengeEventPopup).woodstockController.gameObject.SetLayer((int)LayerIndex.GUI);

						        // Cooldown completion runs 0.3 seconds after confirmation rather
						        // than at once.
						        Util.FrameUtil.AfterDelay (0.3f, () => {
							        GlobalState.DailyChallengeService.OnCooldownComplete();
						        });

						        // Clearing noClose in both actions lets later clicks through
						        // whichever way the popup is dismissed.
						        popup.noClose = false;
					        }
				        },

				        closeActions = new List<Action> {
					        () => {
						        (parentPopup as DailyChallengeEventPopup).woodstockController.gameObject.SetLayer((int)LayerIndex.GUI);

						        popup.noClose = false;
					        }
				        }
			        });

                }
                else {
                    ShowDailyChallengePreLevelPopup();
                }
		    }
        }

        public void ShowDailyChallengePreLevelPopup() {
            // For levelNumber 3 this gives "Level_DC_3"; when the event defines levels, the entry
            // under "3" is used instead.
            string key = RESOURCE_PREFIX + levelNumber.ToString();

            if (GlobalState.DailyChallengeService.Event.levels != null) {
                key = GlobalState.DailyChallengeService.Event.levels[levelNumber.ToString()];
            }
            
            TextAsset level = GlobalState.AssetService.LoadAsset<TextAsset>(key);
            Service.SceneService sceneService = GlobalState.SceneService;

            // If the asset is missing, NextLevelData keeps whatever value it had before.
            if (level != null) {
                sceneService.NextLevelData = level.text;
            }

            // Sets the scene to return to after the level.
            sceneService.ReturnScene = "Scenes/Map";

            GlobalState.PopupService.EnqueueInFrontAux(new global::UI.Popup.PreLevelPopupConfig {
                Type = global::UI.Popup.PopupType.DailyChallengePreLevel,
                level = levelNumber,
                affirmativeActions = new List<Action> {
                        () => {
                            (parentPopup as DailyChallengeEventPopup).NoClose(false);
                            (this.parentPopup as DailyChallengeEventPopup).closeParent = true;
                        // closeParent is set and noClose cleared first, so the parent closes when
                        // the player confirms the level.
                        this.parentPopup.Close();
                        }
                    },

                closeActions = new List<Action> {
                        () => {
                        (parentPopup as DailyChallengeEventPopup).woodstockController.gameObject.SetLayer((int)LayerIndex.GUI);
                        (parentPopup as DailyChallengeEventPopup).NoClose(false);
                        }
                    }
            });

            (parentPopup as DailyChallengeEventPopup).woodstockController.gameObject.SetLayer((int)LayerIndex.Default);
		}
    }
}
