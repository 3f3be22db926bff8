/*
 * Mirrors the selection across its own span of columns or rows through
 * EditorSelection.ApplyTransformation. Both flips seed the extremes from the first bubble, so the
 * selection must not be empty.
 */
using System.Linq;
using Model;
using UnityEngine;

namespace LevelEditor.Selection
{
  public sealed class SelectionFlipper : SelectionManipulator
  {
    public void FlipHorizontally()
    {
      selection.ApplyTransformation(buffer =>
      {
        var minColumn = buffer.Aggregate(buffer.First().X, (a, b) => Mathf.Min(a, b.X));
        var maxColumn = buffer.Aggregate(buffer.First().X, (a, b) => Mathf.Max(a, b.X));
        foreach (var bubble in buffer)
        {
          // Columns 2 to 5 map 2 to 5 and 3 to 4, keeping the selection's span.
          bubble.MoveTo(minColumn + maxColumn - bubble.X, bubble.Y);
        }
      });
    }

    public void FlipVertically()
    {
      selection.ApplyTransformation(buffer =>
      {
        var minRow = buffer.Aggregate(buffer.First().Y, (a, b) => Mathf.Min(a, b.Y));
        var maxRow = buffer.Aggregate(buffer.First().Y, (a, b) => Mathf.Max(a, b.Y));

        // This preserves odd rows vertically:
        maxRow += ( minRow ^ maxRow ) & 1;

        // When the min and max rows differ in parity, max grows by one so their sum is even and
        // every row keeps its parity. For example, rows 1 to 2 give a sum of 4, mapping 1 to 3 and
        // 2 to 2.
        foreach (var bubble in buffer)
        {
          bubble.MoveTo(bubble.X, minRow + maxRow - bubble.Y);
        }
      });
    }
  }
}
