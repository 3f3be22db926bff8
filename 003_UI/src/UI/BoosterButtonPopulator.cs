/*
 * Builds the in-level booster buttons from the loaded level's data and later decides whether to
 * show a booster hint popup. Start caches the hint config and user state and subscribes to
 * level-load and rotation events. OnLevelLoaded spawns one button per in-level booster into the
 * portrait or landscape container and records the hintable ones. After the level intro,
 * CheckHintConditions may call InitializeHints, which picks a booster and waits for a slideout to
 * finish before ShowHintPopup displays it. Each of these handlers unsubscribes itself, so each
 * runs once, and OnDeviceRotated moves the buttons between the two containers.
 */
using DeviceOrientation;
using Slideout;
using System;
using System.Collections.Generic;
using System.Linq;
using static GameConfig;
using Model;
using Model.Boosters;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Booster;

namespace UI
{
	/// <summary>
	/// Class responsible to populate the Board's booster buttons
	/// with and list of <see cref="BoosterDefinition"/>.
	/// </summary>
	public sealed class BoosterButtonPopulator : MonoBehaviour
	{		
		[SerializeField]
		private BoosterFactory boosterFactory;
		[SerializeField]
		private GameObject background;
        [SerializeField]
        private GameObject landscapeBackground;
        [SerializeField]
		private RectTransform portraitContainer;
        [SerializeField]
        private RectTransform landscapeContainer;

        public AimLine aimLine;

        /// <summary>
        /// Hint settings: loss threshold, cooldown and the names of boosters excluded from hints.
        /// </summary>
        private BoosterHintsConfig config;
		private Service.UserStateService user;
        /// <summary>
        /// Spawned buttons whose booster is not disabled for hints; this is the pool
        /// InitializeHints chooses from.
        /// </summary>
        private List<BoosterHintConfig> definitions = new List<BoosterHintConfig>();		
		/// <summary>
		/// Written by InitializeHints and read later by ShowHintPopup.
		/// </summary>
		private BoosterHintConfig selectedBooster;
		public Popup.BoosterHintsPopup boosterHints;
        			
		/// <summary>
		/// Initializer
		/// </summary>
		public void Start()
		{			
			config = GlobalState.Instance.Config.boosterHintsConfig;
			user = GlobalState.User;

            GlobalState.EventService.AddEventHandler<LevelLoadedEvent>(OnLevelLoaded);
            GlobalState.EventService.AddEventHandler<DeviceRotationEvent>(OnDeviceRotated);
            aimLine = GameObject.Find("AimLine").GetComponent<AimLine>();
		}
		
		private void OnLevelLoaded()
		{			
			// Unsubscribes first, so the buttons are built only once per level load.
			GlobalState.EventService.RemoveEventHandler<LevelLoadedEvent>(OnLevelLoaded);
			var levelData = FindObjectOfType<Level>().Loader.LevelData; 
			if (levelData.Boosters != null)
			{				
				// inLevelModel checks for any InLevel entry, but hasBoosters scans every entry for
				// a type other than None, not just the InLevel one.
				var inLevelModel = levelData.Boosters.Any((b) => b.usage == BoosterUsage.InLevel);
				var hasBoosters = levelData.Boosters.Any((b => b.boosters.Any((t) => t != BoosterType.None)));

                if (inLevelModel && hasBoosters)
				{
					// Only the first entry with InLevel usage supplies the buttons.
					foreach (var type in levelData.Boosters.First((b) => b.usage == BoosterUsage.InLevel).boosters)
					{
                        BoosterDefinition def = boosterFactory.GetDefinition(type);
						if (def != null && def.InLevelButtonPrefab != null)
						{
                            // Any orientation other than LandscapeLeft places buttons in the
                            // portrait container.
                            RectTransform buttonContainer = GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation != ScreenOrientation.LandscapeLeft ? portraitContainer : landscapeContainer;
							var go = Instantiate(def.InLevelButtonPrefab, buttonContainer, false);
							go.GetComponent<BaseBooster>().SetBoosterButtonPopulator(this);
                            // Disabled boosters still get a working button; they are only left out
                            // of the hint pool.
                            if (!config.disabledBoosters.Contains(def.BoosterName))
                            {
                                definitions.Add(new BoosterHintConfig { Definition = def, Button = go });
                            }
						}
					}

                    // To make drop particles go behind all buttons
                    if (GlobalState.SceneService.LevelNumber == 19)
                    {
                        RectTransform buttonContainer = GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation != ScreenOrientation.LandscapeLeft ? portraitContainer : landscapeContainer;
                        // The first child whose name contains the text is moved to the front of
                        // the sibling order, so it is drawn before the other buttons. Only that
                        // first match is moved.
                        for (int i = 0; i < buttonContainer.childCount; i++)
                        {
                            Transform t = buttonContainer.GetChild(i);
                            if (t.gameObject.name.Contains("Fireworks"))
                            {
                                t.SetAsFirstSibling();
                                break;
                            }
                        }
                    }

                    // To make umbrella go behind all buttons
                    if (GlobalState.SceneService.LevelNumber == 762)
                    {
                        RectTransform buttonContainer = GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation != ScreenOrientation.LandscapeLeft ? portraitContainer : landscapeContainer;
                        for (int i = 0; i < buttonContainer.childCount; i++)
                        {
                            Transform t = buttonContainer.GetChild(i);
                            if (t.gameObject.name.Contains("Umbrella"))
                            {
                                t.SetAsFirstSibling();
                                break;
                            }
                        }
                    }

                    // Hints are considered only when buttons were actually built.
                    GlobalState.EventService.AddEventHandler<LevelIntroCompleteEvent>(CheckHintConditions);
				}
				else
				{
					// With no in-level boosters the bar is hidden. The landscape background is
					// optional, so it is null-checked.
					background.SetActive(false);

                    if (landscapeBackground != null) {
                        landscapeBackground.SetActive(false);
                    }
                }
			}
			else
			{
				background.SetActive(false);

                if (landscapeBackground != null) {
                    landscapeBackground.SetActive(false);
                }
			}
		}
		
		/// <summary>
		/// Checks preconditions to build and display the booster hint popup.
		/// </summary>
		/// <param name="ev">passed event</param>
		private void CheckHintConditions(LevelIntroCompleteEvent ev)
		{						
			GlobalState.EventService.RemoveEventHandler<LevelIntroCompleteEvent>(CheckHintConditions);
			// Example: with a lossThreshold of 3, timesLost of 3 and a cooldown of 0, the first
			// hint condition holds. The second condition needs only one loss, provided the player
			// has exactly one heart left.
			bool lostTimesPassesThreshold = user.levels[GlobalState.SceneService.LevelNumber].timesLost >= config.lossThreshold;
			bool lostOnceBefore = user.levels[GlobalState.SceneService.LevelNumber].timesLost >= 1;
			bool cooldownPassed = user.levels[GlobalState.SceneService.LevelNumber].boosterHintCooldown <= 0;

			// Check whether a booster has already been pre-activated.
            bool isInBoosterSession = false;
            RectTransform buttonContainer = GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation != ScreenOrientation.LandscapeLeft ? portraitContainer : landscapeContainer;
            // Looks only at the container for the current orientation; any pre-activated booster
            // there suppresses the hint.
            for (int i = 0; i < buttonContainer.childCount; i++)
            {
                InGameLevelModifierBooster boosterReference = buttonContainer.GetChild(i).gameObject.GetComponent<InGameLevelModifierBooster>();
                if (boosterReference != null && boosterReference.boosterPreActivated)
                {
                    isInBoosterSession = true;
                    break;
                }
            }

            //If we lost more times that the lossThreshold, show a hint
            // We have to have lost at least once before for this.						
            if ((lostTimesPassesThreshold && cooldownPassed && !isInBoosterSession) ||
                (lostOnceBefore && user.purchasables.hearts.quantity == 1 && !isInBoosterSession)) //if we have 1 heart and we've lost once before, show hint
            {
				InitializeHints();
                // Setting the cooldown to config.cooldown + 1 blocks the threshold condition until
                // the level's cooldown value is 0 or below again.
                user.levels[GlobalState.SceneService.LevelNumber].boosterHintCooldown = config.cooldown + 1;
            }
        }

		/// <summary>
		/// Initializes the booster to show in the popup and adds the event to show the popup.
		/// </summary>
		private void InitializeHints()
		{
			//If we have 0 boosters, ignore cost and take the cheapest one. If not, of the affordable one take the most expensive.
			if (definitions.Count == 0) return;
			// Example: costs of 100, 250 and 400 with 300 coins select the 250 booster. If no
			// booster is affordable, Random.Range with an int maximum picks an index from 0 to
			// Count - 1.
			bool haveNoBoosters = definitions.All((b) => b.Quantity <= 0);
			if (haveNoBoosters)
			{
				selectedBooster = definitions
				   .Where((b) => b.Cost <= user.purchasables.coins.quantity) //just affordable ones
				   .OrderByDescending((b) => b.Cost) //most expensive ones first
				   .FirstOrDefault(); //first is the most expensive one, or null if there are no affordable boosters

				if (selectedBooster == null) //if no boosters affordable, send random one
				{
					selectedBooster = definitions[UnityEngine.Random.Range(0, definitions.Count)];
				}
			}
            else
			{
                // Allow umbrella to hidden levels
                Service.SceneService sceneService = GlobalState.SceneService;
                // Parses the next level's data; the flag is set if any of its entries lists
                // Umbrella.
                LevelData data = LevelData.FromJSON(sceneService.LevelNumber, sceneService.NextLevelData);

                bool umbrellaBooster = false;
                for (int i = 0; data.Boosters != null && i < data.Boosters.Length; i++)
                {
                    for (int j = 0; j < data.Boosters[i].boosters.Length; j++)
                    {
                        if (data.Boosters[i].boosters[j] == BoosterType.Umbrella)
                        {
                            umbrellaBooster = true; 
                        }
                    }
                }

                // The umbrella is preferred when the player owns at least one and that level lists
                // it.
                if (definitions.Any((b) => b.Definition.BoosterName == "umbrella" && b.Quantity > 0) && umbrellaBooster)
                {
                    selectedBooster = definitions.Find((b) => b.Definition.BoosterName == "umbrella");               
                }
                else
                {
				    //Send a hint of the booster the player still has
				    var maxQuantity = definitions.Max((b) => b.Quantity);

				    // Example: quantities of 2, 5 and 5 with costs of 100, 200 and 300 pick the
				    // 300-cost booster that has 5. First cannot fail because the maximum comes
				    // from the same list.
				    selectedBooster = definitions
				    .OrderByDescending((b) => b.Cost) //most expensive ones first
				    .First((b) => b.Quantity == maxQuantity); //first is the most expensive one
                }
			}

			// The popup is deferred until the next slideout completes.
			GlobalState.EventService.AddEventHandler<SlideoutCompleteEvent>(ShowHintPopup);
		}

		/// <summary>
		/// Shows the popup of the booster.
		/// </summary>
		private void ShowHintPopup()
		{			
			GlobalState.EventService.RemoveEventHandler<SlideoutCompleteEvent>(ShowHintPopup);
			// The popup object is activated before Setup and Display are called on it.
			boosterHints.gameObject.SetActive(true);

            Popup.BoosterHintsPopup boosterHint = boosterHints;
            Popup.BoosterHintsPopupConfig popupConfig = new Popup.BoosterHintsPopupConfig();
            popupConfig.Type = Popup.PopupType.BoosterHints;
            popupConfig.highlightedBooster = selectedBooster;
            popupConfig.IgnoreOverlay = true;
            boosterHint.Setup(popupConfig);
            boosterHints.Display();
        }

        private void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<DeviceRotationEvent>(OnDeviceRotated);
            GlobalState.EventService.RemoveEventHandler<LevelIntroCompleteEvent>(CheckHintConditions);
            GlobalState.EventService.RemoveEventHandler<SlideoutCompleteEvent>(ShowHintPopup);
        }

        private void OnDeviceRotated(DeviceRotationEvent rotationEvent)
        {
            // Skips the move when there is no landscape layout, the bar is hidden, or neither
            // container has buttons.
            if (landscapeBackground == null || !background.activeInHierarchy || (portraitContainer.childCount == 0 && landscapeContainer.childCount == 0)) return;

            Transform src, dest;

            // Portrait pulls the buttons from landscape; every other orientation pushes them to
            // landscape.
            if (rotationEvent.orientation == ScreenOrientation.Portrait)
            {
                src = landscapeContainer;
                dest = portraitContainer;
            }
            else
            {
                src = portraitContainer;
                dest = landscapeContainer;
            }

            int l = src.childCount;
            // Walks backwards because each reparented child leaves src and shifts the indices.
            // Putting each child first in dest keeps the original order: A, B, C moved as C, then
            // B, then A ends up as A, B, C.
            for (int i = l - 1; i >= 0; i--)
            {
                Transform child = src.GetChild(i);
                child.SetParent(dest);
                // Resets the scale, which reparenting can change.
                child.transform.localScale = Vector3.one;
                child.transform.SetAsFirstSibling();
            }

            // To make drop particles go behind all buttons
            if (GlobalState.SceneService.LevelNumber == 19)
            {
                // The level-specific front ordering is applied again, because the move above
                // rebuilt the sibling order.
                RectTransform buttonContainer = GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation != ScreenOrientation.LandscapeLeft ? portraitContainer : landscapeContainer;
                for (int i = 0; i < buttonContainer.childCount; i++)
                {
                    Transform t = buttonContainer.GetChild(i);
                    if (t.gameObject.name.Contains("Fireworks"))
                    {
                        t.SetAsFirstSibling();
                        break;
                    }
                }
            }

            // To make umbrella go behind all buttons
            if (GlobalState.SceneService.LevelNumber == 762)
            {
                RectTransform buttonContainer = GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation != ScreenOrientation.LandscapeLeft ? portraitContainer : landscapeContainer;
                for (int i = 0; i < buttonContainer.childCount; i++)
                {
                    Transform t = buttonContainer.GetChild(i);
                    if (t.gameObject.name.Contains("Umbrella"))
                    {
                        t.SetAsFirstSibling();
                        break;
                    }
                }
            }
        }
    }
}
