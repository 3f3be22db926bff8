/*
 * Paper-airplane modifier. In play it retypes the bubble, removes the first SpriteRenderer
 * component in its hierarchy, and parents a new instance of the prefab named by the modifier data.
 * Preparing bubble data takes one off the count for the bubble's type, and the editor display is
 * inherited.
 */
using Model;
using UnityEngine;

namespace Modifiers {
    [BubbleModifier(BubbleModifierType.PaperAirplane)]
    public class PaperAirplaneModifier : EditorBubbleModifier
    {
        public PaperAirplaneModifier()
        {
        }

        public override BubbleModifierType ModifierType { get { return BubbleModifierType.PaperAirplane; } }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            bubbleData.Type = BubbleType.PaperAirplane;
            CreateInstance(target, data);
        }

        protected override void ModifyBubbleData(BubbleData bubbleData, BubbleData.ModifierData data)
        {
            Configuration.Counts[bubbleData.Type]--;
        }

        private void CreateInstance(GameObject parent, BubbleData.ModifierData data)
        {
            var prefab = GlobalState.AssetService.LoadAsset<GameObject>(data.data);
            var instance = Object.Instantiate(prefab);
            instance.name = "Paper Airplane Modifier";
            // This runs before the new instance is parented, so the search cannot find a renderer
            // inside the prefab. Only the component is destroyed, not its GameObject.
            Object.Destroy(parent.GetComponentInChildren<SpriteRenderer>());
            instance.transform.SetParent(parent.transform, false);
        }
    }
}
