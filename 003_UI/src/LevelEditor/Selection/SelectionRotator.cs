/*
 * Rotates the selection by 60 degrees either way around one of its bubbles, applied through
 * EditorSelection.ApplyTransformation.
 */
using System.Linq;
using Model;
using UnityEngine;

namespace LevelEditor.Selection
{
  public sealed class SelectionRotator : SelectionManipulator
  {
    public void RotateClockwise()
    {
      var rotation = Quaternion.AngleAxis(60, Vector3.forward);
      selection.ApplyTransformation(buffer => RotateSelection(buffer, rotation));
    }

    public void RotateCounterClockwise()
    {
      var rotation = Quaternion.AngleAxis(-60, Vector3.forward);
      selection.ApplyTransformation(buffer => RotateSelection(buffer, rotation));
    }

    private void RotateSelection(SelectionBuffer buffer, Quaternion rotation)
    {
      // The pivot is whichever bubble the buffer enumerates first. An empty selection makes First
      // throw.
      var firstBubble = buffer.First();
      float rotationCenterX = firstBubble.X + 0.5f * ( firstBubble.Y & 1 );
      float rotationCenterY = firstBubble.Y;

      foreach (var data in buffer)
      {
        // Odd rows are shifted half a column, and rows lie 0.8660254 apart, to place all cells on
        // common axes. After rotation, the row is rounded first, then the column is rounded after
        // removing the half shift for the new row's parity. The pivot has zero offset and stays in
        // place.
        var center = new Vector3(data.X + 0.5f * ( data.Y & 1 ) - rotationCenterX, ( data.Y - rotationCenterY ) * 0.8660254f);
        var rotated = rotation * center;

        int rotatedY = Mathf.RoundToInt(rotationCenterY + rotated.y / 0.8660254f);
        int rotatedX = Mathf.RoundToInt(rotationCenterX + rotated.x - 0.5f * ( rotatedY & 1 ));

        data.MoveTo(rotatedX, rotatedY);
      }
    }
  }
}
