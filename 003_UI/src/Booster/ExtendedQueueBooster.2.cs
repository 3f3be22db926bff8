/*
 * Activating adds the ExtendedQueue modifier, tagged "inGame", unless the modifier was already
 * applied before the game. It then disables the toggle for the level. CheckType lets the base
 * class detect an ExtendedQueue modifier that was already active.
 */
using UnityEngine;
using Modifiers;
using Model;

namespace Booster {
    public class ExtendedQueueBooster : InGameLevelModifierBooster {
        public override void Activate() {
            base.Activate();
            var level = GetComponentInParent<Level>();
            if (!preGameActivation) {
                level.AddModifier(LevelModifierType.ExtendedQueue, "inGame");
            }
            forceToggle = true;
            DisableForLevel();
        }

        protected override bool CheckType(LevelModifier modifier) {
            return modifier is ExtendedQueueModifier;
        }
    }
}
