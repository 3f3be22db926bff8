/*
 * A hit on this bubble notifies the assigned boss controller, if any, and ignores the animation
 * type.
 */
using Animation;
using UnityEngine;

namespace Caldevan.BossMode {
	
	public class BossBubbleHit : BubbleHit {
		
		[SerializeField]
		BossController controller;

		protected override void OnHit(AnimationType deathAnimationType) {
			if (controller != null)
				controller.OnBossHit();
		}
	}
}
