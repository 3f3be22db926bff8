/*
 * Queues a popup of the serialized type when LaunchPopup is called, placing it ahead of the queue
 * or at its end depending on enqueueInFront.
 */
namespace UI.Callbacks
{
    using UnityEngine;
    using Popup;
    using Service;

    public class PopupLauncher : MonoBehaviour
    {
        #region Serialized Variables
        [SerializeField]
        private PopupType popupType;
        [SerializeField]
        private bool enqueueInFront;
        #endregion

        public void LaunchPopup()
        {
            var popupConfig = new PopupConfig()
            {
                Type = popupType
            };

            if (enqueueInFront)
            {
                GlobalState.PopupService.EnqueueInFront(popupConfig);
            }
            else
            {
                GlobalState.PopupService.Enqueue(popupConfig);
            }
        }
    }
}
