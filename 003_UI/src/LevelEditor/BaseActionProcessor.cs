/*
 * Shared base for the level editor's pointer processors: it turns a pointer event into a hexagonal
 * grid cell plus the side of that cell that was hit. GetCursorPosition maps the screen point into
 * the level display's local space. GetGridCoordinate scales that point to board units, tests the
 * guessed cell and its six neighbours by squared distance, and keeps the closest. GetQuadrant then
 * sorts the click's angle around that cell's centre into a side. All of it reads the ClickContext
 * given at construction.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LevelEditor {
  public abstract class BaseActionProcessor {
    protected ClickContext context;

    public BaseActionProcessor(ClickContext context) {
      this.context = context;
    }

    /// <summary>
    /// Odd rows hold one cell fewer: with numPerRow 10, row 0 accepts x 0..9 and row 1 accepts x
    /// 0..8. No upper limit is placed on y.
    /// </summary>
    public static bool IsValidCoordinate(int x, int y) {
      return x >= 0 && y >= 0 && x < GlobalState.Instance.Config.bubbles.numPerRow - (y & 1);
    }

    protected GridPosition GetGridCoordinate(PointerEventData eventData) {
      Vector2 clickPosition = GetCursorPosition(eventData);
      float boardX = clickPosition.x/51.326702f;
      float boardY = (clickPosition.y + context.Container.localPosition.y)/44.450226f;

      float nearest = float.MaxValue;
      Vector2 nearestGridPosition = Vector2.zero;

      // The guess shifts odd rows back half a cell before truncating, e.g. board (3.2, 1.4)
      // guesses cell (2, 1). That cell's centre (3.0, 1.5) is the nearest candidate, and the
      // rounding below turns it back into x 2, y 1.
      foreach (Vector2 nearbyPosition in GetNearbyPositions((int) (boardX - 0.5f*(((int) boardY) & 1)), (int) boardY)) {
        float distance = Util.MathUtil.SquareDistance(nearbyPosition.x, nearbyPosition.y, boardX, boardY);
        if (distance < nearest) {
          nearest = distance;
          nearestGridPosition = nearbyPosition;
        }
      }

      int y = (int) Mathf.Round(nearestGridPosition.y - 0.5f);
      int x = (int) Mathf.Round(nearestGridPosition.x - 0.5f - 0.5f*(y & 1));
      GridPosition.HexQuadrant quadrant = GetQuadrant(nearestGridPosition, new Vector2(boardX, boardY));
      return new GridPosition(x, y, quadrant);
    }

    protected Vector2 GetCursorPosition(PointerEventData eventData) {
      Vector2 result;
      RectTransformUtility.ScreenPointToLocalPointInRectangle(context.Transform, eventData.position, eventData.pressEventCamera, out result);
      // Shifts x by width*pivot.x so the left edge maps to 0, and negates y so values grow
      // downward.
      return new Vector2(result.x + context.Transform.rect.width * context.Transform.pivot.x, -result.y + context.Transform.rect.height * context.Transform.pivot.y);
    }

    private GridPosition.HexQuadrant GetQuadrant(Vector2 gridPosition, Vector2 clickPosition) {
      GridPosition.HexQuadrant quadrant = GridPosition.HexQuadrant.None;
      if (clickPosition != Vector2.zero) {
        Vector2 direction = new Vector2(clickPosition.x - gridPosition.x, gridPosition.y - clickPosition.y);
        // Board y grows downward, so direction's y is flipped. The unsigned angle from up takes
        // the sign of the x side and is cut into 60-degree sectors, e.g. a click straight right
        // gives 90/60 = 1.5, rounded away from zero to 2, which maps to East.
        float angle = Vector2.Angle(direction, Vector2.up)*(direction.x > 0 ? 1 : -1)/60;
        int index = Mathf.Clamp((int) (angle > 0 ? Math.Ceiling(angle) : Math.Floor(angle)), -3, 3);
        quadrant = quadrantMap[index];
      }
      return quadrant;
    }

    private Dictionary<int, GridPosition.HexQuadrant> quadrantMap = new Dictionary<int, GridPosition.HexQuadrant> {
      {-3, GridPosition.HexQuadrant.SouthWest},
      {-2, GridPosition.HexQuadrant.West},
      {-1, GridPosition.HexQuadrant.NorthWest},
      {+1, GridPosition.HexQuadrant.NorthEast},
      {+2, GridPosition.HexQuadrant.East},
      {+3, GridPosition.HexQuadrant.SouthEast}
    };

    /// <summary>
    /// Gets the theoretical positions of adjacent bubbles around the one specified.
    /// </summary>
    /// <param name="boardX">Bubble X.</param>
    /// <param name="boardY">Bubble Y.</param>
    private IEnumerable<Vector2> GetNearbyPositions(int boardX, int boardY) {
      float baseX = boardX + 0.5f + 0.5f*(boardY & 1);
      float baseY = boardY + 0.5f;

      yield return new Vector2(baseX, baseY);
      yield return new Vector2(baseX - 0.5f, baseY - 1);
      yield return new Vector2(baseX + 0.5f, baseY - 1);
      yield return new Vector2(baseX - 1, baseY);
      yield return new Vector2(baseX + 1, baseY);
      yield return new Vector2(baseX - 0.5f, baseY + 1);
      yield return new Vector2(baseX + 0.5f, baseY + 1);
    }

  }
}
