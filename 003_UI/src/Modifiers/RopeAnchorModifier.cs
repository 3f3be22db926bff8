/*
 * Rope anchor modifier built on AnchorModifier. It supplies the RopeAnchor prefab through
 * GetPrefab and, after the base setup, adds a blocking RopeAnchorBreak animation to the bubble's
 * death component for both cull and pop deaths.
 */
using Model;
using UnityEngine;

namespace Modifiers {
    [BubbleModifier(BubbleModifierType.RopeAnchor)]
    public class RopeAnchorModifier : AnchorModifier 
    {
        private const string PREFAB_PATH = "RopeAnchor";

        private GameObject prefab;

        public RopeAnchorModifier()
        {
        }

        public override string SpriteName { get { return "Rope Anchor Modifier"; } }

        public override BubbleModifierType ModifierType { get { return BubbleModifierType.RopeAnchor; } }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            base.ModifyGameObject(target, data, bubbleData);
            // The target needs a BaseBubbleDeath component, because GetComponent returns null
            // without one and the calls below would fail.
            var deathComponent = target.GetComponent<BaseBubbleDeath>();
            deathComponent.AddBlockingEffect(target, Animation.AnimationType.RopeAnchorBreak, BubbleDeathType.Cull);
            deathComponent.AddBlockingEffect(target, Animation.AnimationType.RopeAnchorBreak, BubbleDeathType.Pop);
        }

        protected override GameObject GetPrefab(Bubble model)
        {
            // Loaded on the first call and cached for this modifier instance.
            prefab = prefab ?? GlobalState.AssetService.LoadAsset<GameObject>(PREFAB_PATH);
            return prefab;
        }
    }
}
