/*
 * One frame after being enabled, flips the Spine skeleton vertically on every other bubble column.
 */
using Spine.Unity;
using UnityEngine;
using Util;

namespace PowerUps {
	public sealed class FlipAlternateBubbles : MonoBehaviour {
		public void OnEnable() => FrameUtil.OnNextFrame(UpdateFlip);

		void UpdateFlip() {
			var bubbleRadius = SingletonBehaviour<GlobalState>.Instance.Config.bubbles.size;
			var offset = transform.position.x + 1000f;
			// Takes the parity of the nearest column: with size 1 and x 0.3, 1000.8 truncates to
			// 1000, which is even, so invariant 0 gives -1 < 0 and flipY is true.
			var invariant = (int)(offset / bubbleRadius + 0.5f) & 1;
			var flipY = (invariant << 1) - 1 < 0;
			var skeleton = GetComponent<SkeletonAnimator>();
			skeleton.Skeleton.FlipY = flipY;
		}
	}
}
