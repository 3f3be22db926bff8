/*
 * Ladybug modifier. In play it retypes the bubble as Ladybug, destroys the GameObject holding the
 * first SpriteRenderer in the bubble's hierarchy, and parents a new instance of the prefab whose
 * asset path is the modifier data. In the editor it defers to EditorBubbleModifier with native
 * sprite size turned on.
 */
using Model;
using UnityEngine;

namespace Modifiers {
    [BubbleModifier(BubbleModifierType.Ladybug)]
    public class LadyBugModifier : EditorBubbleModifier
    {
        public LadyBugModifier()
        {
        }

        public override BubbleModifierType ModifierType { get { return BubbleModifierType.Ladybug; } }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            bubbleData.Type = BubbleType.Ladybug;
            Object.Destroy(target.GetComponentInChildren<SpriteRenderer>().gameObject);
            CreateInstance(target, data);
        }

        protected override void ModifyBubbleData(BubbleData bubbleData, BubbleData.ModifierData data)
        {
            // Takes one off the count for the bubble's current type; the Dictionary indexer throws
            // if that type has no entry.
            Configuration.Counts[bubbleData.Type]--;
        }

        protected override void ModifyEditorObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            // Set before the base call so the base editor display reads it.
            useNativeSize = true;
            base.ModifyEditorObject(target, data, bubbleData);
        }

        private void CreateInstance(GameObject parent, BubbleData.ModifierData data)
        {
            var prefab = GlobalState.AssetService.LoadAsset<GameObject>(data.data);
            var instance = Object.Instantiate(prefab);
            // The instance is named after its asset path from the modifier data.
            instance.name = data.data;
            instance.transform.SetParent(parent.transform, false);
        }
    }
}
