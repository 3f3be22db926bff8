/*
 * Deletes the selected bubbles as one new action. It restores the bubbles they covered from
 * previous, wherever that key is still in the selection, and then clears the selection.
 */
using Model;
using UnityEngine;

namespace LevelEditor.Selection
{
  public sealed class SelectionDeleter : SelectionManipulator
  {
    public void Delete()
    {
      manipulator.BeginNewAction();
      Remove(selection.Active);
      selection.EmplaceMasked(selection.Previous, selection.Active);
      selection.Clear();
    }

    private void Remove(SelectionBuffer buffer)
    {
      buffer.Each(bubble =>
      {
        deleter.Perform(manipulator, new GridPosition(bubble.X, bubble.Y));
      });
    }

    [SerializeField] private LevelManipulator manipulator;
    private Manipulator.DeleteBubbleAction deleter = new Manipulator.DeleteBubbleAction();
  }
}
