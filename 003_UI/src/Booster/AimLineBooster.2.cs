/*
 * Activating adds the ExtendedAimline modifier to the parent level, unless the modifier was
 * already applied before the game. It then disables the toggle for the rest of the level.
 * CheckType lets the base class detect an ExtendedAimline modifier that was already active.
 */
using UnityEngine;
using Modifiers;
using Model;

namespace Booster {
    public class AimLineBooster : InGameLevelModifierBooster {
        public override void Activate() {
            base.Activate();
            var level = GetComponentInParent<Level>();
            if (!preGameActivation) {
                level.AddModifier(LevelModifierType.ExtendedAimline);
            }
            forceToggle = true;
            DisableForLevel();
        }

        protected override bool CheckType(LevelModifier modifier) {
            return modifier is ExtendedAimlineModifier;
        }
    }
}
