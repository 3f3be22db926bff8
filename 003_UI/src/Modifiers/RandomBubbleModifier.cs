using Model;
using UnityEngine;

namespace Modifiers
{
    /// <summary>
    /// A bubble whose type is rolled at load from the puzzle's randomizer named by its data (the
    /// bubble factory rolls it). The editor labels it with its group, one-based: data "0" shows "R1".
    /// </summary>
    [BubbleModifier(BubbleModifierType.Random)]
    public sealed class RandomBubbleModifier : EditorBubbleModifier
    {
        public override BubbleModifierType ModifierType { get { return BubbleModifierType.Random; } }

        protected override void ModifyEditorObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            base.ModifyEditorObject(target, data, bubbleData);
            SetBubbleText(target, string.Format("R{0}", int.Parse(data.data) + 1));
        }
    }
}
