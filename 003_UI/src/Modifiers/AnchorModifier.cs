using Model;
using UnityEngine;

namespace Modifiers
{
    /// <summary>
    /// Holds a bubble to the board like the ceiling does (a root of the graph) and puts the anchor's
    /// prefab on it.
    /// </summary>
    [BubbleModifier(BubbleModifierType.Anchor)]
    public class AnchorModifier : EditorBubbleModifier
    {
        private const string PREFAB_PATH = "Anchor";

        private GameObject prefab;

        public override BubbleModifierType ModifierType { get { return BubbleModifierType.Anchor; } }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            var behaviour = target.GetComponent<BubbleModelBehaviour>();
            var model = behaviour != null ? behaviour.Model : bubbleData.model;
            if (model != null)
            {
                model.IsRoot = true;
            }
            var instance = Object.Instantiate(GetPrefab(model));
            instance.name = SpriteName;
            instance.transform.SetParent(target.transform, false);
        }

        protected virtual GameObject GetPrefab(Bubble model)
        {
            prefab = prefab ?? GlobalState.AssetService.LoadAsset<GameObject>(PREFAB_PATH);
            return prefab;
        }
    }
}
