/*
 * Attaches a rope to a bubble, reusing an existing Rope component or adding one, and sets its
 * offset from modifier data parsed as "x,y" floats. In the editor the data is reset to "0.0,0.0"
 * before the base display runs.
 */
using System.Linq;
using Model;
using Ropes;
using UnityEngine;

namespace Modifiers { 
    [BubbleModifier(BubbleModifierType.Rope)]
    public class RopeModifier : EditorBubbleModifier
    {
        private const string DEFAULT_MODIFIER_DATA = "0.0,0.0";

        public RopeModifier()
        {
        }

        public override BubbleModifierType ModifierType { get { return BubbleModifierType.Rope; } }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            Rope rope = target.GetComponent<Rope>();
            if (rope == null)
            {
                rope = target.AddComponent<Rope>();
            }
            rope.SetOffset(ParseVector3(data.data));
        }

        protected override void ModifyEditorObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            // Assigned before the base call so the editor display receives the default data.
            data.data = DEFAULT_MODIFIER_DATA;
            base.ModifyEditorObject(target, data, bubbleData);
        }

        private Vector3 ParseVector3(string data)
        {
            // Parsed with the invariant culture so "." is the decimal separator; for example
            // "1.5,-2" gives (1.5, -2, 0). Fewer than two values throws, and extra values are
            // ignored.
            var offset = data.Split(new[]{','})
                .Select(value => float.Parse(value, System.Globalization.CultureInfo.InvariantCulture))
                .ToArray();
            return new Vector3(offset[0], offset[1]);
        }
    }
}
