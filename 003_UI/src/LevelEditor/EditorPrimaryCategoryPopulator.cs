using System.Linq;
using UnityEngine;

namespace LevelEditor
{
	/// <summary>
	/// Editor primary category populator.
	/// </summary>
	public sealed class EditorPrimaryCategoryPopulator : BaseCategoryPopulator
	{
		[SerializeField]
		private GameObject modesPanel;
		[SerializeField]
		private GameObject[] additionalPanels;

		private EditorSecondaryCategoryPopulator secondaryCategoryPopulator;

		protected override void Initialize()
		{
			base.Initialize();

			// The secondary populator must be on modesPanel; otherwise GetComponent returns null
			// and SetBubbleType throws.
			secondaryCategoryPopulator = modesPanel.GetComponent<EditorSecondaryCategoryPopulator>();
			foreach (GameObject panel in additionalPanels)
			{
				// Extra panels get toggle buttons named after their GameObjects.
				CreateToggleButton(panel.name, panel);
			}

			// The Modes panel is the tab shown when the editor starts.
			tabSwitcher.SwitchTab(modesPanel);
		}

		protected override void SetupCategoryList()
		{
			var categories = EnumExtensions.GetValues<EditorPrimaryCategory>();
			// Skip Basic (an unused category), and None (not real category).
			foreach (EditorPrimaryCategory category in categories.Where(c => c != EditorPrimaryCategory.Basic && c != EditorPrimaryCategory.None))
			{
				CreateToggleButton(category.ToString(), GetOrCreatePanel(category.ToString()));
			}
		}

		protected override void CreateButtonPanels()
		{
			var bubbles = manipulator.BubbleFactory.Bubbles;

			// Do not create a panel for Basic primary category because
			// Color and Regular are considered in the secondary category.
			var categories = EnumExtensions.GetValues<EditorPrimaryCategory>();
			// Since && binds tighter than ||, Basic bubbles are added to every panel, Modes
			// included. Modes-category bubbles themselves are never added here.
			foreach (EditorPrimaryCategory category in categories.Where(c => c != EditorPrimaryCategory.Basic && c != EditorPrimaryCategory.None))
			{
				// Don't include Modes bubbles because they are on a separate panel
				CreateButtonPanel<BubbleDefinition, BubbleType>(category.ToString(), bubbles.Where(b => b.primaryCategory == EditorPrimaryCategory.Basic ||
																  b.primaryCategory == category &&
																  category != EditorPrimaryCategory.Modes), SetBubbleType);
			}
		}

		protected override void SetBubbleType(BubbleType type)
		{
			base.SetBubbleType(type);
			// Picking a plain bubble hides the attributes panel that a BoxingGlove modifier may
			// have opened.
			secondaryCategoryPopulator.GetOthersPanel().HideAttributesPanel();
		}
	}
}
