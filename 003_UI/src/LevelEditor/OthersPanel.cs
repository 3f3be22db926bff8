using UnityEngine;

namespace LevelEditor
{
    /// <summary>
    /// The "Others" tab of the editor; it shows the bubble attributes panel while a modifier that
    /// has attributes (the boxing glove's direction) is being placed.
    /// </summary>
    public sealed class OthersPanel : MonoBehaviour
    {
        [SerializeField]
        private BubbleAttributesPanel attributesPanel;

        public void ShowAttributesPanel()
        {
            this.attributesPanel.gameObject.SetActive(true);
            this.attributesPanel.Reset();
        }

        public void HideAttributesPanel()
        {
            this.attributesPanel.gameObject.SetActive(false);
        }
    }
}
