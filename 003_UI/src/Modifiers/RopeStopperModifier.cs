/*
 * Makes a bubble a rope stopper in play by adding a RopeStopper component, ignoring the modifier
 * data; editor display is inherited.
 */
using Model;
using Ropes;
using UnityEngine;

namespace Modifiers {
    [BubbleModifier(BubbleModifierType.RopeStopper)]
    public class RopeStopperModifier : EditorBubbleModifier
    {
        public RopeStopperModifier()
        {
        }

        public override BubbleModifierType ModifierType { get { return BubbleModifierType.RopeStopper; } }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            target.AddComponent<RopeStopper>();
        }
    }
}
