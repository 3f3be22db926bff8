using Model;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor.Views
{
    /// <summary>
    /// One row of a MysteryBubblePanel: a colour cycle with its one-based number; its buttons make
    /// it the placement tool or delete it.
    /// </summary>
    public sealed class MysteryColorCycle : MonoBehaviour
    {
        [SerializeField]
        private Text indexText;

        private MysteryBubblePanel panel;

        public ColorCycleDefinition Definition { get; private set; }

        public void Initialize(MysteryBubblePanel panel, ColorCycleDefinition definition)
        {
            this.panel = panel;
            this.Definition = definition;
        }

        public void SetIndex(int index)
        {
            this.indexText.text = index.ToString();
        }

        public void Activate()
        {
            this.panel.Activate(this);
        }

        public void Delete()
        {
            this.panel.Delete(this);
        }
    }
}
