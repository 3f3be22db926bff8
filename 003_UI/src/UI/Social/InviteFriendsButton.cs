/*
 * Invite button that first makes sure the user is logged into Facebook. It then logs an invite
 * click under the enclosing popup's name and puts the invite friends popup at the front of the
 * queue.
 */
using Analytics.Events;
using Service;
using Social;
using UI.Popup;
using UnityEngine;

namespace UI.Social
{
    public sealed class InviteFriendsButton : MonoBehaviour
    {
        private const string INVITE_CLICK = "Invite";

        [SerializeField]
        private Popup.Popup popup;

        private string popupName = string.Empty;

        public void PressInviteFriends()
        {
            // Falls back to the nearest parent Popup when none was assigned; with neither,
            // popupName stays empty.
            popup = popup ?? GetComponentInParent<Popup.Popup>();

            if (popup != null)
            {
                popupName = popup.name;
            }

            FBHelper.VerifyLogin(gameObject, OnLogin);
        }

        private void OnLogin(bool success)
        {
            // A failed or cancelled login does nothing.
            if (success)
            {
                GlobalState.EventService.Dispatch(new AppPopupClickedEvent(popupName, INVITE_CLICK, taskID: null));
                GlobalState.PopupService.EnqueueInFront(new GenericPopupConfig(){Type = PopupType.InviteFriends});
            }
        }
    }
}
