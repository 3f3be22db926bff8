using Model;
using UnityEngine;

namespace Modifiers
{
    /// <summary>
    /// A modifier whose editor look is the sprite of its definition in the modifier list; the
    /// bubble's data is left as it is and nothing is added to the game object unless a subclass
    /// does so.
    /// </summary>
    public abstract class EditorBubbleModifier : BubbleModifier
    {
        private const string MODIFIER_LIST_PATH = "BubbleModifierList";

        /// <summary>
        /// Shows the sprite at its own size.
        /// </summary>
        protected bool useNativeSize;

        protected BubbleModifierList modifierList;

        protected EditorBubbleModifier()
        {
            modifierList = Resources.Load<BubbleModifierList>(MODIFIER_LIST_PATH);
        }

        /// <summary>
        /// The name of the editor's sprite object.
        /// </summary>
        public virtual string SpriteName { get { return ModifierType + " Modifier"; } }

        protected virtual BubbleModifierDefinition GetModifierDefinition(BubbleData.ModifierData modifierData)
        {
            return modifierList == null ? null : modifierList.GetDefinitionFromTypeAndData(ModifierType, modifierData.data);
        }

        protected override void ModifyBubbleData(BubbleData bubbleData, BubbleData.ModifierData data)
        {
        }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
        }

        protected override void ModifyEditorObject(GameObject target, BubbleData.ModifierData modifierData, BubbleData bubbleData)
        {
            var definition = GetModifierDefinition(modifierData);
            if (definition == null)
            {
                return;
            }
            var spriteObject = new GameObject(SpriteName);
            spriteObject.transform.SetParent(target.transform, false);
            var image = spriteObject.AddComponent<UnityEngine.UI.Image>();
            image.sprite = definition.Sprite;
            if (useNativeSize)
            {
                image.SetNativeSize();
            }
        }
    }
}
