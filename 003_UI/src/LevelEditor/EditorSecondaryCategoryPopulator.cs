/*
 * Builds the secondary editor tabs: one toggle and panel for each EditorSecondaryCategory except
 * None, each holding that category's bubble buttons followed by its modifier buttons. Picking a
 * bubble hides the attributes panel. Picking a modifier sets the PlaceModifier action, and the
 * attributes panel is shown only for BoxingGlove. The boss panel is the opening tab, and after
 * each LevelEditorLoadEvent it is selected again when the level has more than one puzzle. The
 * handler added in Initialize is removed in OnDestroy.
 */
using Model;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor
{
	/// <summary>
	/// Editor secondary category populator.
	/// </summary>
	public sealed class EditorSecondaryCategoryPopulator : BaseCategoryPopulator
	{
		[SerializeField]
		private Modifiers.BubbleModifierList modifierList;
		[SerializeField]
		private GameObject bossPanel;
		[SerializeField]
		private OthersPanel othersPanel;

		public OthersPanel GetOthersPanel()
		{
			return othersPanel;
		}

		protected override void Initialize()
		{
			base.Initialize();

			tabSwitcher.SwitchTab(bossPanel);

			// The handler is subscribed here and removed in OnDestroy, so a destroyed populator
			// stops receiving load events.
			GlobalState.EventService.AddEventHandler<LevelEditorLoadEvent>(SwitchToBossPanelIfNecessary);
		}

		protected override void SetupCategoryList()
		{
			var categories = EnumExtensions.GetValues<EditorSecondaryCategory>();
			foreach (EditorSecondaryCategory category in categories.Where(c => c != EditorSecondaryCategory.None))
			{
				CreateToggleButton(category.ToString(), GetOrCreatePanel(category.ToString()));
			}
		}

		protected override void CreateButtonPanels()
		{
			var bubbles = manipulator.BubbleFactory.Bubbles;
			var categories = EnumExtensions.GetValues<EditorSecondaryCategory>();
			foreach (EditorSecondaryCategory category in categories.Where(c => c != EditorSecondaryCategory.None))
			{
				GameObject panel = CreateButtonPanel<BubbleDefinition, BubbleType>(category.ToString(), bubbles.Where(b => b.secondaryCategory == category), SetBubbleType);
				// Modifier buttons go into the same panel as that category's bubble buttons, after
				// them.
				foreach (var modifier in modifierList.Items.Where(m => m.Category == category))
				{
					CreateModifierButton(modifier, panel.transform);
				}
			}
		}

		protected override void SetBubbleType(BubbleType type)
		{
			base.SetBubbleType(type);
			othersPanel.HideAttributesPanel();
		}

		private void CreateModifierButton(Model.BubbleModifierDefinition modifier, Transform parent)
		{
			var instance = Instantiate(bubbleButtonPrefab);
			instance.name = modifier.Type.ToString();
			instance.GetComponent<Image>().sprite = modifier.Sprite;
			instance.transform.SetParent(parent, false);

			var button = instance.GetComponent<Toggle>();
			var colors = button.colors;
			colors.normalColor = Color.white;
			colors.highlightedColor = Color.green;
			colors.pressedColor = Color.red;
			colors.disabledColor = Color.grey;
			button.colors = colors;
			button.group = bubbleToggleGroup;
			button.onValueChanged.AddListener(value =>
			{
				// Only switching on is handled; a toggle turned off by its group does nothing.
				if(value)
				{
					manipulator.SetModifier(modifier);
					manipulator.SetActionType(Manipulator.ManipulatorActionType.PlaceModifier);
					if(modifier.Type == BubbleModifierType.BoxingGlove)
					{
						// Data is reset to "0" each time BoxingGlove is selected, before the
						// attributes panel is shown.
						modifier.Data = 0.ToString();
						othersPanel.ShowAttributesPanel();
					}
					else
					{
						othersPanel.HideAttributesPanel();
					}
				}
			});
		}

		private void OnDestroy()
		{
			GlobalState.EventService.RemoveEventHandler<LevelEditorLoadEvent>(SwitchToBossPanelIfNecessary);
		}

		private void SwitchToBossPanelIfNecessary()
		{
			// A level with a single puzzle keeps whichever tab is currently open.
			if(manipulator.NumberOfPuzzles > 1)
			{
				tabSwitcher.SwitchTab(bossPanel);
			}
		}
	}
}
