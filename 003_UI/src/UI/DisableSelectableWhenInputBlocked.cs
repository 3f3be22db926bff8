using Registry;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Makes the selectable on this object non-interactable while input is blocked, and
    /// interactable again when input unblocks if SelectableEnabled allows it.
    /// </summary>
    public class DisableSelectableWhenInputBlocked : MonoBehaviour
    {
        protected Selectable element;

        /// <summary>
        /// Whether the selectable may be interactable at all.
        /// </summary>
        public bool SelectableEnabled { get; set; } = true;

        public virtual void Start()
        {
            this.element = GetComponent<Selectable>();
            GlobalState.EventService.AddEventHandler<BlockadeEvent.InputBlocked>(this.OnInputBlocked);
            GlobalState.EventService.AddEventHandler<BlockadeEvent.InputUnblocked>(this.OnInputUnblocked);
            if (GlobalState.Blockade.InputBlocked)
            {
                this.OnInputBlocked();
            }
        }

        public virtual void OnInputBlocked()
        {
            this.element.interactable = false;
        }

        public virtual void OnInputUnblocked()
        {
            this.element.interactable = this.SelectableEnabled;
        }

        public virtual void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<BlockadeEvent.InputBlocked>(this.OnInputBlocked);
            GlobalState.EventService.RemoveEventHandler<BlockadeEvent.InputUnblocked>(this.OnInputUnblocked);
        }
    }
}
