/*
 * Events menu popup that closes on a ClosePopupEvent and closes itself once its content container
 * holds no children.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UI.Popup
{
    public class EventsMenuPopup : Popup
    {
        [SerializeField]
        private RectTransform contentContainer;

        /// <summary>
        /// Set false on each Display and true two frames later, so the emptiness check only starts
        /// two frames after the popup is shown.
        /// </summary>
        private bool checkContent;

        private void Start()
        {
            GlobalState.EventService.AddEventHandler<ClosePopupEvent>(OnClosePopup);
        }

        public override void Display()
        {
            base.Display();

            checkContent = false;
            FrameUtil.AfterFrames(2, () =>
            {
                checkContent = true;
            });
        }

        private void OnClosePopup(ClosePopupEvent gameEvent)
        {
            Close();
        }

        void Update()
        {
            // Closes, bypassing the blockade, as soon as the check is enabled and the container
            // has no children.
            if (contentContainer.childCount == 0 && checkContent)
            {
                CloseIgnoringBlockade();
            }
        }

        protected override void OnDestroy()
        {
            // Unregisters the handler added in Start before the base cleanup runs.
            GlobalState.EventService.RemoveEventHandler<ClosePopupEvent>(OnClosePopup);
            base.OnDestroy();
        }
    }
}
