/*
 * Links the direction picker to the level manipulator: each direction change writes the
 * direction's integer value, as a string, into the manipulator's Modifier data.
 */
using LevelEditor;
using UnityEngine;

namespace LevelEditor {
  /// <summary>
  /// Controls the bubble attributes panel in the level editor.
  /// </summary>
  public sealed class BubbleAttributesPanel : MonoBehaviour {
    [SerializeField]
    private BubbleDirectionPicker bubbleDirectionPicker;

    private LevelManipulator manipulator;

    void Start() {
      this.manipulator = FindObjectOfType<LevelManipulator>();
      bubbleDirectionPicker.Initialize();
      bubbleDirectionPicker.OnValueChanged += delegate { UpdateDirectionPickerValue(bubbleDirectionPicker); };
    }

    private void UpdateDirectionPickerValue(BubbleDirectionPicker picker) {
      this.manipulator.Modifier.Data = ((int)bubbleDirectionPicker.CurrentValue).ToString();
    }

    /// <summary>
    /// Writes nothing when the picker already shows East, since the setter only fires on change.
    /// </summary>
    public void Reset() {
      this.bubbleDirectionPicker.CurrentValue = BubbleDirection.East;
    }
  }
}
