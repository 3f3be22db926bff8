/*
 * Edits the level directly: each click or drag starts a new manipulator action, clears the
 * selection, and then applies the pointer's button at the cell under it. A left button performs
 * the manipulator's current action and selects the cell. A right button opens the context menu for
 * a bubble already there. modifiedPositions makes a left drag act on each cell at most once per
 * gesture.
 */
using System.Collections.Generic;
using LevelEditor.Selection;
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace LevelEditor {
  /// <summary>
  /// Default action handler for the level editor, this is what get invoked when the player
  /// does not press command to enter the selection mode.
  /// </summary>
  public sealed class DefaultActionProcessor : BaseActionProcessor, ActionProcessor {
    private readonly List<GridPosition> modifiedPositions = new List<GridPosition>();

    public DefaultActionProcessor(ClickContext context) : base(context) {
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) {
      modifiedPositions.Clear();
      context.Selection.Clear();
      context.Manipulator.BeginNewAction();
    }

    void IDragHandler.OnDrag(PointerEventData eventData) {
      ApplyAction(eventData);
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData) {
      modifiedPositions.Clear();
      // Only the end of a left-button drag dispatches the preview refresh; a single click does
      // not.
      if (eventData.button == PointerEventData.InputButton.Left) {
        RandomPreviewRefreshEvent.Dispatch();
      }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
      modifiedPositions.Clear();
      context.Selection.Clear();
      context.Manipulator.BeginNewAction();
      ApplyAction(eventData);
    }

    private void ApplyAction(PointerEventData eventData) {
      GridPosition gridCoordinate = GetGridCoordinate(eventData);
      // Contains uses GridPosition.Equals, which ignores the quadrant, so moving within one cell
      // does not repeat the action.
      if (IsValidCoordinate(gridCoordinate.X, gridCoordinate.Y) && !modifiedPositions.Contains(gridCoordinate)) {
        if (eventData.button == PointerEventData.InputButton.Left) {
          // AddPrevious is called before PerformAction changes the cell.
          context.Selection.AddPrevious(gridCoordinate.X, gridCoordinate.Y);
          context.Manipulator.PerformAction(gridCoordinate);
          modifiedPositions.Add(gridCoordinate);
          context.Selection.Add(gridCoordinate.X, gridCoordinate.Y);
        } else if (eventData.button == PointerEventData.InputButton.Right) {
          int key = BubbleData.GetKey(gridCoordinate.X, gridCoordinate.Y);
          Dictionary<int, BubbleData> models = context.Manipulator.Models;
          if (models.ContainsKey(key)) {
            context.Menu.Populate(models[key]);
            context.Menu.Show();
          }
        }
      }
    }
  }
}
