/*
 * Aim-line booster. On activation it adds the extended aim line modifier unless activated before
 * the game, then forces its toggle on and disables it for the level.
 */
using System;
using Modifiers;
using Model;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace Booster {
	public class AimLineBooster : InGameLevelModifierBooster {
		public override void Activate() {
			base.Activate();

			var level = this.GetComponentInParent<Level>();
			if (!this.preGameActivation) {
				level.AddModifier(LevelModifierType.ExtendedAimline, null);
			}

			this.forceToggle = true;
			this.DisableForLevel();
		}

		protected override bool CheckType(LevelModifier modifier) {
			return modifier is ExtendedAimlineModifier;
		}
	}
}
