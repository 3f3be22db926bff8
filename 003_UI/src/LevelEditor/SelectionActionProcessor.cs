/*
 * Handles the selection mode of the level editor. A drag records its start in level coordinates
 * and stretches the visible selection box on each move. On release, the bubbles whose cells fall
 * in the box replace the selection, or are added to it when Shift is held. A click toggles the
 * bubble under the cursor, or clears the selection when it hits an invalid cell or one without a
 * bubble.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LevelEditor {
  /// <summary>
  /// Action handler for the selection mode of the level editor: a click toggles a single bubble,
  /// a drag selects every bubble inside the dragged box.
  /// </summary>
  public sealed class SelectionActionProcessor : BaseActionProcessor, ActionProcessor {
    private RectTransform selectionBox;
    private Vector2 dragStart;

    public SelectionActionProcessor(ClickContext context, RectTransform selectionBox) : base(context) {
      this.selectionBox = selectionBox;
    }

    public void OnPointerClick(PointerEventData eventData) {
      GridPosition gridCoordinate = GetGridCoordinate(eventData);
      int key = BubbleData.GetKey(gridCoordinate.X, gridCoordinate.Y);
      if (IsValidCoordinate(gridCoordinate.X, gridCoordinate.Y) && context.Manipulator.Models.ContainsKey(key)) {
        context.Selection.Toggle(gridCoordinate.X, gridCoordinate.Y);
      } else {
        context.Selection.Clear();
      }
    }

    public void OnBeginDrag(PointerEventData eventData) {
      dragStart = GetCursorPositionInLevel(eventData);
      selectionBox.gameObject.SetActive(true);
    }

    public void OnDrag(PointerEventData eventData) {
      Rect bounds = GetSelectionBounds(dragStart, GetCursorPositionInLevel(eventData));
      selectionBox.anchoredPosition = new Vector2(bounds.xMin, bounds.yMin);
      selectionBox.sizeDelta = new Vector2(bounds.width, bounds.height);
    }

    public void OnEndDrag(PointerEventData eventData) {
      Rect bounds = GetSelectionBounds(dragStart, GetCursorPositionInLevel(eventData));
      selectionBox.gameObject.SetActive(false);
      bool isAdding = UnityEngine.Input.GetKey(KeyCode.LeftShift) || UnityEngine.Input.GetKey(KeyCode.RightShift);
      if (!isAdding) {
        context.Selection.Clear();
      }
      foreach (BubbleData bubble in BubblesInSelectedArea(bounds)) {
        context.Selection.Add(bubble.X, bubble.Y);
      }
    }

    private Vector2 GetCursorPositionInLevel(PointerEventData eventData) {
      // Adds the container's vertical offset, as GetGridCoordinate does before scaling, so drag
      // corners are in the same space as the grid.
      return GetCursorPosition(eventData) + new Vector2(0, context.Container.localPosition.y);
    }

    /// <summary>
    /// Cursor y grows downward, so both y values are negated for the box; corners (10, 20) and (40,
    /// 80) give Rect(10, -80, 30, 60).
    /// </summary>
    private Rect GetSelectionBounds(Vector2 firstCorner, Vector2 secondCorner) {
      float left = Mathf.Min(firstCorner.x, secondCorner.x);
      float right = Mathf.Max(firstCorner.x, secondCorner.x);
      float top = -Mathf.Min(firstCorner.y, secondCorner.y);
      float bottom = -Mathf.Max(firstCorner.y, secondCorner.y);
      return new Rect(left, bottom, right - left, top - bottom);
    }

    /// <summary>
    /// Gets the bubbles whose grid cells lie inside the given bounds.
    /// </summary>
    /// <param name="bounds">Selection bounds in level coordinates.</param>
    private IEnumerable<BubbleData> BubblesInSelectedArea(Rect bounds) {
      float bubbleWidth = 51.326702f;
      float bubbleHeight = 44.450226f;
      // Negating yMax and yMin restores downward level y, and a row counts when its centre lies
      // inside. For example, with a top of 30 and a bottom of 100, (30+22.2)/44.45 gives first row
      // 1 and (100-22.2)/44.45 gives last row 1.
      int firstRow = (int) ((-bounds.yMax + bubbleHeight/2)/bubbleHeight);
      int lastRow = (int) ((-bounds.yMin - bubbleHeight/2)/bubbleHeight);

      for (int y = firstRow; y <= lastRow; y++) {
        // Odd rows are shifted half a cell right, so their column limits move half a column left.
        int firstColumn = (int) ((bounds.xMin + bubbleWidth/2)/bubbleWidth - 0.5f*(y & 1));
        int lastColumn = (int) ((bounds.xMax - bubbleWidth/2)/bubbleWidth - 0.5f*(y & 1));
        for (int x = firstColumn; x <= lastColumn; x++) {
          int key = BubbleData.GetKey(x, y);
          // Cells without a bubble, including out-of-range ones, yield nothing.
          if (context.Manipulator.Models.ContainsKey(key)) {
            yield return context.Manipulator.Models[key];
          }
        }
      }
    }
  }
}
