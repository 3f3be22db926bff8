/*
 * Handles row-label buttons: reads the one-based number shown in the label and inserts or removes
 * that grid row through an InsertRowAction.
 */
using LevelEditor.Manipulator;
using UnityEngine;
using UnityEngine.UI;


namespace LevelEditor
{
  public class RowNumber : MonoBehaviour
  {
    private void Start()
    {
      manipulator = GetComponentInParent<LevelManipulator>();
      currentText = GetComponent<Text>();
    }

    public void RemoveRow()
    {
      // The label is one-based, so "3" targets row 2. Remove uses the action's alternate path and
      // Insert its normal one, both at column 0.
      var row = int.Parse(currentText.text) - 1;
      action.PerformAlternate(manipulator, new GridPosition(0, row));
    }

    public void InsertRow()
    {
      var row = int.Parse(currentText.text) - 1;
      action.Perform(manipulator, new GridPosition(0, row));
    }
    
    private Text currentText;
    private LevelManipulator manipulator;
    private readonly InsertRowAction action = new InsertRowAction();
  }
}
