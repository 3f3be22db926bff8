/*
 * Turns an editor bubble into a boxing-glove bubble whose facing comes from the modifier's data
 * string, parsed as an integer BubbleDirection. In game setup, ModifyGameObject sets the bubble
 * type, then replaces the child sprite with a glove prefab turned by RotateBoxingGlove. In the
 * editor, ModifyEditorObject runs the base handling and turns the target itself.
 */
using Model;
using UnityEngine;

namespace Modifiers {
    [BubbleModifier(BubbleModifierType.BoxingGlove)]
    public class BoxingGloveEditorModifier : EditorBubbleModifier {

        public BoxingGloveEditorModifier() {
        }

        public override BubbleModifierType ModifierType { get { return BubbleModifierType.BoxingGlove; } }

        const string BASE_PREFAB_NAME = "BoxingGloveBubble";

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData) {
            bubbleData.Type = BubbleType.BoxingGlove;
            CreateInstance(target, data);
        }

        protected override void ModifyBubbleData(BubbleData bubbleData, BubbleData.ModifierData data) {
            Configuration.Counts[bubbleData.Type]--;
        }

        void CreateInstance(GameObject target, BubbleData.ModifierData modifierData) {
			var bubble = target.GetComponent<BubbleModelBehaviour>().Model;
			var baseObject = GlobalState.AssetService.LoadAsset<GameObject>(BASE_PREFAB_NAME);
            var instance = Object.Instantiate(baseObject);

            // int.Parse throws if the data string is not an integer; the number is later used
            // directly as degrees.
            var direction = (BubbleDirection)int.Parse(modifierData.data);
            // The child sprite is destroyed so the glove prefab takes its place.
            Object.Destroy(target.GetComponentInChildren<SpriteRenderer>().gameObject);
            instance.name = BASE_PREFAB_NAME;
            RotateBoxingGlove(instance, direction);
            // Passing false keeps the rotation and scale set above as local values under the
            // target.
            instance.transform.SetParent(target.transform, false);
        }

        protected override BubbleModifierDefinition GetModifierDefinition(BubbleData.ModifierData modifierData) {
            return modifierList.GetDefinitionFromType(ModifierType);
        }

        protected override void ModifyEditorObject(GameObject target, BubbleData.ModifierData modifierData, BubbleData bubbleData) {
            var direction = (BubbleDirection)int.Parse(modifierData.data);
            base.ModifyEditorObject(target, modifierData, bubbleData);
            RotateBoxingGlove(target, direction);
        }

        private void RotateBoxingGlove(GameObject boxingGlove, BubbleDirection bubbleDirection) {
            // East (0 degrees) gets no scale or rotation: it is the prefab's default pose.
            if (bubbleDirection != BubbleDirection.East) {
                // Directions from 120 to 240 inclusive are mirrored on Y; for example, 180 gives
                // scale (1, -1, 1), then a 180 degree Z turn.
                if ((int)bubbleDirection >= 120 && (int)bubbleDirection <= 240) {
                    boxingGlove.transform.localScale = new Vector3(1, -1, 1);
                }
                // The enum's integer value is the Z rotation in degrees.
                boxingGlove.transform.Rotate(0, 0, (float)bubbleDirection);
            }
        }
    }
}
