/*
 * Builds a paged obstacle help popup. Setup creates panels of up to eight toggles each, one toggle
 * per help definition, lays them side by side in a sliding container and picks the toggle to turn
 * on first. Inside a level the list is the Blue entry followed by that level's obstacles. Outside
 * a level it is every definition the user has reached by max level. Each toggle calls back into
 * ShowHelp, which swaps in that obstacle's animation and texts, while the back and next buttons
 * move the container one panel width at a time.
 */
using Model.Help;
using Service;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UI.Popup
{
	/// <summary>
	/// Help popup.
	/// Currently used just for obstacle help. Should be changed to show help pertaining to all game elements.
	/// </summary>
	public class HelpPopup : Popup
	{
		/// ******************************
		/// MEMBER VARIABLES
		/// ******************************
		#region Member Variables
		private const int TOGGLES_PER_PANEL = 8;

		[SerializeField] private ObstacleHelpFactory obstacleHelpFactory;

		#region References
		[SerializeField] private RectTransform animationContainer;
		[SerializeField] private Localization.LocalizedText title;
		[SerializeField] private Localization.LocalizedText description;
		[SerializeField] private RectTransform togglesContainer;
		[SerializeField] private Button buttonBack;
		[SerializeField] private Button buttonNext;
		[SerializeField] private GameObject togglesPanelPrefab;
		[SerializeField] private ToggleGroup toggleGroup;
		#endregion // References

		#region Data
		private GameObject currentAnimation;
		private float togglesPanelWidth;
		private int currentPanelIndex;
		/// <summary>
		/// Starts at -1 so the first panel created gets index 0; after Setup it holds the index of
		/// the last panel.
		/// </summary>
		private int lastPanelIndex = -1;
		#endregion // Data
		#endregion // Member Variables

		/// ******************************
		/// PUBLIC
		/// ******************************
		#region Public

		public override void Setup(PopupConfig genericConfig)
		{
			base.Setup(genericConfig);

			int currentLevel;
			// Starts at 1 because the Blue toggle added below fills the first slot of panel 0.
			int numTogglesOnPage = 1;
			ObstacleHelpDefinition obstacleHelpDefinition;
			GameObject currentPanel = CreateTogglesPanel();
			ObstacleHelpToggle toggleFrom;
			ObstacleHelpToggle activeToggle = null;
			
			Level level = FindObjectOfType<Level>();
			if (level != null)
			{
				currentLevel = Level.levelState.levelNumber;
				
				//This is the first obstacle help panel
				obstacleHelpDefinition = obstacleHelpFactory.GetDefinition(BubbleType.Blue);
				activeToggle = CreateToggle(obstacleHelpDefinition.ObstacleTogglePrefab, currentPanel);
				
				//Setup the rest of panels and toggles based on obstacles available in level
				foreach (BubbleType bt in GetObstacles())
				{
					obstacleHelpDefinition = obstacleHelpFactory.GetDefinition(bt);
					if (obstacleHelpDefinition != null)
					{
						numTogglesOnPage++;
						// The ninth toggle on a panel starts a new panel: Blue plus seven
						// obstacles fill panel 0, and the eighth obstacle opens panel 1 with a
						// count of 1.
						if (numTogglesOnPage > TOGGLES_PER_PANEL)
						{
							currentPanel = CreateTogglesPanel();
							numTogglesOnPage = 1;
						}
						toggleFrom = CreateToggle(obstacleHelpDefinition.ObstacleTogglePrefab, currentPanel);
						
						// The obstacle first introduced in this level becomes the selected toggle,
						// and its panel becomes the one shown. If several match, the last one
						// wins; if none match, Blue on panel 0 stays selected.
						if (obstacleHelpDefinition.FirstAppearsInLevel == currentLevel)
						{
							currentPanelIndex = lastPanelIndex;
							activeToggle = toggleFrom;
						}
					}
				}
			}
			else //Otherwise, show everything
			{
				long maxLevel = GlobalState.User.maxLevel;
				// With currentLevel set to 1, a definition that first appears in level 1 is the
				// one preselected.
				currentLevel = 1;
				// No toggle is seeded on this path, so counting starts at 0.
				numTogglesOnPage = 0;
				foreach (ObstacleHelpDefinition def in obstacleHelpFactory.Definitions)
				{
					if (def.FirstAppearsInLevel <= maxLevel)
					{
						numTogglesOnPage++;
						if (numTogglesOnPage > TOGGLES_PER_PANEL)
						{
							currentPanel = CreateTogglesPanel();
							numTogglesOnPage = 1;
						}
						toggleFrom = CreateToggle(def.ObstacleTogglePrefab, currentPanel);
						
						if (def.FirstAppearsInLevel == currentLevel)
						{
							currentPanelIndex = lastPanelIndex;
							activeToggle = toggleFrom;
						}
					}
				}
			}
			
			ShowPanel(currentPanelIndex);
			// Because the toggles share one ToggleGroup, switching this one on turns the others
			// off.
			activeToggle.ToggleComponent.isOn = true;
		}

		private System.Collections.Generic.List<BubbleType> GetObstacles()
        {
			Level level = FindObjectOfType<Level>();
			System.Collections.Generic.List<BubbleType> bubbleTypes = new System.Collections.Generic.List<BubbleType>();
			foreach(BubbleType bt in level.Loader.Obstacles)
			{
				// Every soap-bar variant is folded into SoapBarBlue, and its first appearance also
				// adds Soap, so each help entry appears once. Two different soap-bar types plus a
				// repeated obstacle give SoapBarBlue, Soap and that obstacle once.
				BubbleType newType = bt.ToString().Contains("SoapBar") ? BubbleType.SoapBarBlue : bt;
				if(!bubbleTypes.Contains(newType) && newType == BubbleType.SoapBarBlue)
				{
					bubbleTypes.Add(newType);
					//only include the soap if the user encounters the soap bar, 
					if(!bubbleTypes.Contains(BubbleType.Soap))
						bubbleTypes.Add(BubbleType.Soap);
				}
				else if(!bubbleTypes.Contains(newType))
				{
					bubbleTypes.Add(newType);
				}
			}
			return bubbleTypes;
		}

		private void ShowPanel(int index)
		{
			Vector3 localPosition = togglesContainer.localPosition;
			// Moving the container left by width times index brings that panel into view; index 2
			// with 600-wide panels sets x to -1200.
			localPosition.x = -togglesPanelWidth * index;
			togglesContainer.localPosition = localPosition;
			
			// Button visibility reads currentPanelIndex, which every caller passes in as index.
			buttonBack.gameObject.SetActive(currentPanelIndex != 0);
			buttonNext.gameObject.SetActive(currentPanelIndex != lastPanelIndex);
		}

		public void ShowNextPanel()
		{
			// Stays in range only because ShowPanel hides the next button on the last panel and
			// the back button on the first.
			currentPanelIndex++;
			ShowPanel(currentPanelIndex);
		}

		public void ShowPrevPanel()
		{
			currentPanelIndex--;
			ShowPanel(currentPanelIndex);
		}

		private GameObject CreateTogglesPanel()
		{
			GameObject panel = Instantiate(togglesPanelPrefab, togglesContainer, false);
			
			Vector3 position = (panel.transform as RectTransform).localPosition;
			// The width is measured from the first panel created and reused for every later panel.
			if (togglesPanelWidth == 0)
			{
				togglesPanelWidth = (panel.transform as RectTransform).rect.width;
			}
			lastPanelIndex++;
			// Each new panel is shifted right by width times its index, so the panels sit edge to
			// edge.
			position.x += togglesPanelWidth * lastPanelIndex;
			panel.transform.localPosition = position;
			
			return panel;
		}

		private ObstacleHelpToggle CreateToggle(GameObject obstacleHelpAnimationPrefab, GameObject parent)
		{
			ObstacleHelpToggle toggle = Instantiate(obstacleHelpAnimationPrefab, parent.transform, false).GetComponent<ObstacleHelpToggle>();
			// The shared group keeps at most one toggle on at a time.
			toggle.ToggleComponent.group = toggleGroup;
			toggle.OnToggleCallback = ShowHelp;
			return toggle;
		}

		public void ShowHelp(GameObject obstacleHelpAnimationPrefab, string titleKey, string descriptionKey)
		{
			GameObject old = currentAnimation;
			// Only one help animation exists at a time, since the old one is destroyed before the
			// new one is instantiated.
			if (old != null)
			{
				Destroy(old);
			}
			currentAnimation = Instantiate(obstacleHelpAnimationPrefab, animationContainer, false);

			title.SetLocalizedText(titleKey);
			description.SetLocalizedText(descriptionKey);
		}
		#endregion // Public
	}
}
