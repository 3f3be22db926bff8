/*
 * Rotates the editor selection by 60 degrees either way around the first bubble in the buffer. It
 * converts offset hex coordinates to Cartesian space, rotates them and rounds back to grid cells.
 */
using System.Linq;
using Model;
using UnityEngine;

namespace LevelEditor.Selection {
	
	public sealed class SelectionRotator : SelectionManipulator {
		
		public void RotateClockwise() {
			var rotation = Quaternion.AngleAxis(60, Vector3.forward);

			selection.ApplyTransformation(buffer => RotateSelection(buffer, rotation));
		}
		
		//--------------------------------------------------------------------------------------------------------------

		public void RotateCounterClockwise() {
			var rotation = Quaternion.AngleAxis(-60, Vector3.forward);

			selection.ApplyTransformation(buffer => RotateSelection(buffer, rotation));
		}

		//--------------------------------------------------------------------------------------------------------------

		private void RotateSelection(SelectionBuffer buffer, Quaternion rotation) {
			// The first bubble is the pivot and maps onto itself; an empty buffer makes First
			// throw.
			var firstBubble = buffer.First();

			var centerX = (float)(firstBubble.X + 0.5f * (firstBubble.Y & 1));
			var centerY = (float)firstBubble.Y;

			foreach (var bubble in buffer) {
				var dx = (float)bubble.X + 0.5f * (bubble.Y & 1) - centerX;
				// Rows lie sqrt(3)/2 apart, so the row offset is scaled before the rotation.
				var dy = ((float)bubble.Y - centerY) * (Mathf.Sqrt(3f) * 0.5f);

				var result = rotation * new Vector3(dx, dy);
				var y = Mathf.RoundToInt(centerY + result.y / (Mathf.Sqrt(3f) * 0.5f));
				// Example: with pivot (2,0) and bubble (3,0) at +60 degrees, the offset (1,0)
				// becomes (0.5,0.866), which gives row 1 and x = round(2 + 0.5 − 0.5) = 2.
				var x = Mathf.RoundToInt(centerX + result.x - 0.5f * (y & 1));

				bubble.MoveTo(x, y);
			}
		}
	}
}
