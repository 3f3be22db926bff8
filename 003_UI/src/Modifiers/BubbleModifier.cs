using Model;
using UnityEngine;
using UnityEngine.UI;

namespace Modifiers
{
    /// <summary>
    /// Base of the bubble modifiers. At level load a modifier first changes the bubble's data
    /// (ModifyBubbleData, e.g. its type and the puzzle's counts), then the built bubble object
    /// (ModifyGameObject); in the level editor it changes the editor's view of the bubble
    /// (ModifyEditorObject). One instance serves every bubble of its type, found through
    /// BubbleModifierFactory from the class's [BubbleModifier] attribute.
    /// </summary>
    public abstract class BubbleModifier
    {
        private const string TEXT_NAME = "Modifier Text";

        public abstract BubbleModifierType ModifierType { get; }

        /// <summary>
        /// The data a newly placed modifier of this type carries.
        /// </summary>
        public virtual string DefaultValue { get { return string.Empty; } }

        /// <summary>
        /// The configuration of the puzzle being built.
        /// </summary>
        protected internal PuzzleConfiguration Configuration { get; set; }

        protected abstract void ModifyBubbleData(BubbleData bubbleData, BubbleData.ModifierData data);

        protected abstract void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData);

        protected abstract void ModifyEditorObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData);

        public void ApplyBubbleData(BubbleData bubbleData, BubbleData.ModifierData data)
        {
            ModifyBubbleData(bubbleData, data);
        }

        public void ApplyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            ModifyGameObject(target, data, bubbleData);
        }

        /// <summary>
        /// Applies this modifier's editor look to each modifier of its type on the bubble.
        /// </summary>
        public void ApplyEditorModifications(BubbleData bubbleData, GameObject target)
        {
            if (bubbleData.modifiers == null)
            {
                return;
            }
            foreach (var data in bubbleData.modifiers)
            {
                if (data.type == ModifierType)
                {
                    ModifyEditorObject(target, data, bubbleData);
                }
            }
        }

        /// <summary>
        /// Shows the sprite on the bubble's image (editor views are UI images) or else on its
        /// sprite renderer; updateModel also sizes the image to the sprite.
        /// </summary>
        public static void SetEditorSprite(GameObject target, Sprite sprite, bool updateModel)
        {
            var image = target.GetComponentInChildren<Image>();
            if (image != null)
            {
                image.sprite = sprite;
                if (updateModel)
                {
                    image.SetNativeSize();
                }
                return;
            }
            var spriteRenderer = target.GetComponentInChildren<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = sprite;
            }
        }

        /// <summary>
        /// Adds a label with the text over the bubble.
        /// </summary>
        protected void AddTextToBubble(GameObject target, string text)
        {
            var label = new GameObject(TEXT_NAME);
            label.transform.SetParent(target.transform, false);
            label.AddComponent<TextMesh>().text = text;
        }

        /// <summary>
        /// Sets the text of the bubble's label, adding the label when it has none.
        /// </summary>
        protected void SetBubbleText(GameObject target, string text)
        {
            var label = target.transform.Find(TEXT_NAME);
            if (label == null)
            {
                AddTextToBubble(target, text);
            }
            else
            {
                label.GetComponent<TextMesh>().text = text;
            }
        }
    }
}
