/*
 * Extended-queue booster. On activation it adds the extended queue modifier with the inGame
 * argument unless activated before the game, then keeps its toggle forced on and disables it for
 * the rest of the level.
 */
using System;
using Modifiers;
using Model;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace Booster {
    public class ExtendedQueueBooster : InGameLevelModifierBooster {
        
        public override void Activate() {
            base.Activate();

            var level = this.GetComponentInParent<Level>();
            if (!this.preGameActivation) {
                level.AddModifier(LevelModifierType.ExtendedQueue, "inGame");
            }

            this.forceToggle = true;
            this.DisableForLevel();
        }

        protected override bool CheckType(LevelModifier modifier) {
            return modifier is ExtendedQueueModifier;
        }
    }
}
