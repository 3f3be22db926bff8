/*
 * Turn counter modifier. It passes the integer in the modifier data to every ITurnCounter
 * component on the bubble, and in the editor shows the raw data as bubble text. DefaultValue
 * supplies "20".
 */
using Model;
using UnityEngine;

namespace Modifiers {
    [BubbleModifier(BubbleModifierType.TurnCounter)]
    public sealed class TurnCounterModifier : BubbleModifier
    {
        public const string MISSING_VALUE = "20";

        public TurnCounterModifier()
        {
        }

        public override BubbleModifierType ModifierType { get { return BubbleModifierType.TurnCounter; } }

        public override string DefaultValue { get { return MISSING_VALUE; } }

        protected override void ModifyBubbleData(BubbleData bubbleData, BubbleData.ModifierData data)
        {
            // There are no changes needed for the BubbleData
        }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            // Every matching component is set, not just the first; with none present nothing
            // happens.
            var components = target.GetComponents<ITurnCounter>();
            foreach (var component in components) {
                component.SetTurnCount(int.Parse(data.data));
            }
        }

        protected override void ModifyEditorObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            // The text is shown unparsed, so a non-numeric value displays here but throws in play.
            SetBubbleText(target, data.data);
        }
    }
}
