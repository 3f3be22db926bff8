using UnityEngine;

namespace LevelEditor
{
    /// <summary>
    /// A control that opens a modal part (e.g. a drop-down) and reads it back when it closes.
    /// </summary>
    public abstract class ModalDisplay : MonoBehaviour
    {
        private bool isOpen;

        protected abstract Transform ModalRoot { get; }

        protected abstract void OnActivateModalDisplay();

        protected abstract void OnDeactivateModalDisplay();

        /// <summary>
        /// Opens the modal part when closed, closes it when open.
        /// </summary>
        public void Toggle()
        {
            this.isOpen = !this.isOpen;
            this.ModalRoot.gameObject.SetActive(this.isOpen);
            if (this.isOpen)
            {
                this.OnActivateModalDisplay();
            }
            else
            {
                this.OnDeactivateModalDisplay();
            }
        }
    }
}
