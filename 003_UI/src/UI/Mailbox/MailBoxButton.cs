/*
 * Opens the mail popup on tap unless input is blocked. The Mail type is chosen when there are
 * messages and either the player is logged in with at least one friend, or at least one message is
 * an adminGift. Otherwise the popup is MailEmpty, even if messages exist.
 */
using System.Linq;
using UI.Map;
using UI.Popup;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Mailbox
{
    public class MailBoxButton : MonoBehaviour
    {
        public void ShowMail()
        {
            if (!GlobalState.Blockade.InputBlocked)
            {
                var mailCount = Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.InboxService>().MessageCount;
                var mailType = PopupType.MailEmpty;
                // Example: three friend gifts while logged out give MailEmpty; adding one
                // adminGift switches to Mail.
                if(mailCount > 0) {
                    bool LoggedIn = Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.FBService>().LoggedIn;
                    bool HasFriends = Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.FBFriendService>().Friends.Count > 0;
                    if(LoggedIn && HasFriends) {
                        mailType = PopupType.Mail;
                    } else if(GlobalState.InboxService.Messages.Any(msg => msg.Value.type == "adminGift")) {
                        mailType = PopupType.Mail;
                    }
                }
                GlobalState.PopupService.Enqueue(new PopupConfig()
                {
                    title = "Mail",
                    Type = mailType
                });
            }
        }
    }
}
