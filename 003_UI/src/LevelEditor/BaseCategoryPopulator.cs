/*
 * Builds the level editor's palette: category buttons in one container, and panels of bubble
 * toggle buttons in another, one panel per category. Start calls Initialize, which caches the
 * required TabSwitcher and an optional ToggleGroup. It then runs the subclass's SetupCategoryList
 * and CreateButtonPanels, in that order. Subclasses build panels through CreateButtonPanel,
 * passing an action such as SetBubbleType that a toggle reports its definition's type to when it
 * is switched on.
 */
using System;
using System.Collections.Generic;
using LevelEditor.Manipulator;
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor {
  /// <summary>
  /// Populates the switch and toggle panels for level editing.
  /// </summary>
  [RequireComponent(typeof (TabSwitcher))]
  public abstract class BaseCategoryPopulator : MonoBehaviour {

    // Container for the spawned buttons.
    [SerializeField]
    protected Transform buttonContainer;
    // Container for the buttons to switch category.
    [SerializeField]
    protected Transform categoryContainer;
    [SerializeField]
    protected GameObject listPrefab;
    [SerializeField]
    protected GameObject bubbleButtonPrefab;
    [SerializeField]
    protected GameObject categoryButtonPrefab;
    [SerializeField]
    protected LevelManipulator manipulator;

    protected TabSwitcher tabSwitcher;
    protected ToggleGroup bubbleToggleGroup;

    protected abstract void SetupCategoryList();
    protected abstract void CreateButtonPanels();

    void Start() {
      Initialize();
    }

    protected virtual void Initialize() {
      this.tabSwitcher = GetComponent<TabSwitcher>();
      this.bubbleToggleGroup = GetComponent<ToggleGroup>();
      SetupCategoryList();
      CreateButtonPanels();
    }

    /// <summary>
    /// Each category button switches the TabSwitcher to the panel captured here.
    /// </summary>
    protected void CreateToggleButton(string name, GameObject panel) {
      GameObject categoryButton = Instantiate(categoryButtonPrefab);
      categoryButton.transform.SetParent(categoryContainer.transform, false);
      categoryButton.name = name;
      categoryButton.GetComponent<Button>().onClick.AddListener(() => tabSwitcher.SwitchTab(panel));
      categoryButton.GetComponentInChildren<Text>().text = name;
    }

    /// <summary>
    /// Reuses a direct child of buttonContainer with the same name, so repeated calls for one
    /// category add buttons to a single panel.
    /// </summary>
    protected GameObject GetOrCreatePanel(string name) {
      Transform categoryPanel = buttonContainer.transform.Find(name);
      if (categoryPanel == null) {
        GameObject panel = Instantiate(listPrefab);
        panel.transform.SetParent(buttonContainer, false);
        panel.name = name;

        categoryPanel = panel.transform;
      }
      return categoryPanel.gameObject;
    }

    protected GameObject CreateButtonPanel<T, U>(string name, IEnumerable<T> items, Action<U> action) where T : GameObjectDefinition<U> {
      GameObject panel = GetOrCreatePanel(name);
      foreach (T item in items) {
        CreateButtonFromDefinition(panel, item, action);
      }
      return panel;
    }

    /// <summary>
    /// Definitions whose prefab has no preview sprite get no button at all.
    /// </summary>
    private void CreateButtonFromDefinition<T>(GameObject panel, GameObjectDefinition<T> definition, Action<T> action) {
      Sprite sprite = manipulator.BubbleButtonPreviewLookup.LookupSprite(definition.Prefab);
      if (sprite != null) {
        GameObject button = Instantiate(bubbleButtonPrefab);
        button.name = definition.Type.ToString();

        Image image = button.GetComponent<Image>();
        image.sprite = sprite;
        image.SetNativeSize();

        Toggle toggleButton = button.GetComponent<Toggle>();
        // With a ToggleGroup on the populator itself, only one toggle can be on across all panels.
        // Without it, each panel's own group limits the choice to that panel.
        toggleButton.group = this.bubbleToggleGroup != null ? this.bubbleToggleGroup : panel.GetComponent<ToggleGroup>();
        // Only the change to on reports the type, so the toggle that the group turns off triggers
        // nothing.
        toggleButton.onValueChanged.AddListener(delegate(bool v) {
          if (v) {
            action.Invoke(definition.Type);
          }
        });

        button.transform.SetParent(panel.transform, false);

        // ColorBlock is a struct, so it is copied, edited and assigned back for the change to take
        // effect.
        ColorBlock colorBlock = toggleButton.colors;
        colorBlock.normalColor = Color.white;
        colorBlock.highlightedColor = Color.green;
        colorBlock.pressedColor = Color.red;
        colorBlock.disabledColor = Color.grey;
        toggleButton.colors = colorBlock;
      }
    }

    protected virtual void SetBubbleType(BubbleType type) {
      this.manipulator.SetBubbleType(type);
      this.manipulator.SetActionType(ManipulatorActionType.PlaceBubble);
    }
  }
}
