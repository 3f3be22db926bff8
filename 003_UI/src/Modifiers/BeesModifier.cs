/*
 * Loads a prefab from the asset path held in the modifier's data string and attaches an instance,
 * named "Bees Modifier", under the bubble's game object.
 */
using System;

using UnityEngine;

using gs;
using gs.data;
using gs.data.helpers;

using Model;
using Analytics.Events;
using Util;
using UI;

namespace Modifiers
{
    [BubbleModifier(BubbleModifierType.Bees)]
    public class BeesModifier : EditorBubbleModifier
    {
        public override BubbleModifierType ModifierType
        {
            get
            {
                return BubbleModifierType.Bees;
            }
        }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            CreateInstance(target, data);
        }

        private void CreateInstance(GameObject parent, BubbleData.ModifierData data)
        {
            GameObject prefab = GlobalState.AssetService.LoadAsset<GameObject>(data.data);
            GameObject instance = UnityEngine.Object.Instantiate<GameObject>(prefab);
            instance.name = "Bees Modifier";
            // Passing false keeps the prefab's local position, rotation and scale, so the instance
            // sits relative to the bubble.
            instance.transform.SetParent(parent.transform, false);
        }
    }
}
