/*
 * Moves the editor selection by whole cells, all or nothing: every target is checked with
 * BaseActionProcessor.IsValidCoordinate before any bubble moves. Vertical moves add an x
 * correction that is looked up from the move direction, the parity of the selection's smallest Y
 * and each bubble's row parity.
 */
using System.Linq;
using Model;
using UnityEngine;

namespace LevelEditor.Selection {
	public sealed class SelectionTranslator : SelectionManipulator {
		
		/// <summary>
		/// Indexed by ySign*4 + yMin*2 + row parity; the middle four entries, used for purely
		/// horizontal moves, are zero.
		/// </summary>
		private readonly int[] MOVEMENT_LOOKUP = {0, 1, -1, 0, 0, 0, 0, 0, 0, 1, -1, 0};

		//--------------------------------------------------------------------------------------------------------------

		private int yMin;
		private int ySign;

		//--------------------------------------------------------------------------------------------------------------

		public void TranslateHorizontally(int amount) {
			selection.ApplyTransformation(buffer => Translate(buffer, amount, 0));
		}

		//--------------------------------------------------------------------------------------------------------------

		public void TranslateVertically(int amount) {
			selection.ApplyTransformation(buffer => Translate(buffer, 0, amount));
		}

		//--------------------------------------------------------------------------------------------------------------

		private void Translate(SelectionBuffer buffer, int xDelta, int yDelta) {
			// Both fields must be set here, before CanMoveBubble and GetTargetPosition read them.
			// ySign is 0 for negative, 1 for zero and 2 for positive yDelta, whatever the
			// magnitude.
			yMin = buffer.Aggregate(buffer.First().Y, (a, b) => Mathf.Min(a, b.Y)) & 1;
			ySign = 1 + (yDelta >= 0 ? Mathf.Min(yDelta, 1) : -1);
			
			// Abort the move when at least one bubble cannot be moved
			if (buffer.Any(bubble => !CanMoveBubble(bubble, xDelta, yDelta)))
				return;
			
			foreach (var bubble in buffer) {
				var targetPosition = GetTargetPosition(bubble, xDelta, yDelta);
				bubble.MoveTo(targetPosition.X, targetPosition.Y);
			}
		}

		//--------------------------------------------------------------------------------------------------------------

		private bool CanMoveBubble(BubbleData bubble, int xDelta, int yDelta) {
			var targetPosition = GetTargetPosition(bubble, xDelta, yDelta);
			return BaseActionProcessor.IsValidCoordinate(targetPosition.X, targetPosition.Y);
		}

		//--------------------------------------------------------------------------------------------------------------

		private GridPosition GetTargetPosition(BubbleData bubble, int xDelta, int yDelta) {
			// Example: yDelta 1, an even smallest Y and a bubble on an odd row give 2<<2 | 0 | 1 =
			// 9, so x gains 1.
			var idx = ySign << 2 | yMin << 1 | bubble.Y & 1;

			return new GridPosition(bubble.X + xDelta + MOVEMENT_LOOKUP[idx], bubble.Y + yDelta);
		}
	}
}
