/*
 * Holds the chosen bubble direction, shows it in a label, and lets a dropdown change it while the
 * modal display is open. Opening seeds the dropdown with the current value. Closing copies the
 * dropdown's value back, which fires OnValueChanged only if the value differs.
 */
using System;
using LevelEditor;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor {
  /// <summary>
  /// Manages the transition between the display of bubble direction.
  /// </summary>
  public sealed class BubbleDirectionPicker : ModalDisplay {
    [SerializeField]
    private BubbleDirectionDropDown dropDown;
    [SerializeField]
    private Text label;

    private BubbleDirection currentValue;
    public event Action OnValueChanged;

    public BubbleDirection CurrentValue {
      get { return currentValue; }
      set {
        if (value != currentValue) {
          currentValue = value;
          label.text = currentValue.ToString();
          if (OnValueChanged != null) {
            OnValueChanged();
          }
        }
      }
    }

    public void Initialize() {
      label.text = currentValue.ToString();
      this.dropDown.Initialize();
    }

    protected override Transform ModalRoot {
      get { return dropDown.transform; }
    }

    protected override void OnActivateModalDisplay() {
      this.dropDown.SetCurrentValue(currentValue);
      this.dropDown.OnItemSelected += Toggle;
    }

    protected override void OnDeactivateModalDisplay() {
      // Unsubscribing here keeps each opening from stacking another Toggle handler on the
      // dropdown.
      this.dropDown.OnItemSelected -= Toggle;
      CurrentValue = this.dropDown.GetCurrentValue();
    }
  }
}
