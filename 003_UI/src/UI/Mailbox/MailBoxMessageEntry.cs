/*
 * Fills one mailbox row from a Message, then routes the accept press back through its MailBox.
 * Sender name and picture come from the friend list, or from the adminGift config for admin
 * messages. ProcessMessage asks MailBox.OpenMessage to consume the message, shows the hearts-full
 * popup when a gift fails, and always asks the new-message indicator to recompute.
 */
using Social.Inbox;
using Social;
using Service;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Mailbox
{
    /**A single mail entry. Encapsulates the data of the message. */
    public class MailBoxMessageEntry : MonoBehaviour
    {
        private const string HEARTS_FULL_HEADER = "popup_heartsfull_title";
        private const string HEARTS_FULL_BODY = "popup_heartsfull";

        [SerializeField] private Text senderName;
        [SerializeField] private Text messageText;
        [SerializeField] private Image profilePic;
        [SerializeField] private Image iconImage;
        [SerializeField] private GameObject[] acceptButtonObjects;

        private MailBox mailBox;
        public Message Message { get; private set; }

        public void Init(MailBox mailBox, Message message, Sprite icon)
        {
            this.mailBox = mailBox;
            Message = message;

            messageText.text = message.subject;
            iconImage.sprite = icon;

            var TranslationService = GlobalState.TranslationService;
            if(message.type != "adminGift") {

                Service.FBFriendService Friends = Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.FBFriendService>();
                FriendData friend;

                // A sender missing from the friend list hides the row, but it stays in the
                // mailbox's entries, so AcceptAll still tries to open it.
                if (Friends.Friends.TryGetValue(message.fromId, out friend))
                {
                    senderName.text = friend.Name;
                    if (friend.Image != null)
                    {
                        Rect textureRect = new Rect(0, 0, friend.Image.width, friend.Image.height);
                        // Uses the whole friend texture with a centred pivot at 100 pixels per
                        // unit.
                        profilePic.sprite = Sprite.Create(friend.Image, textureRect, new Vector2(0.5f, 0.5f), 100f);
                    }

                    if (message.type == "request")
                    {
                        // Change "Accept" => "Send"
                        acceptButtonObjects[1].GetComponent<Text>().text = TranslationService.GetTranslationForKey("popup_inbox_send");
                    }
                }
                else
                {
                    // Hide if no friend found
                    gameObject.SetActive(false);
                }
            }
            else
            {
                // Admin gifts skip the friend lookup and are always shown, with name and picture
                // from the game config.
                GameConfig.AdminGiftConfig adminGiftConfig = Util.SingletonBehaviour<GlobalState>.Instance.Config.adminGift;
                senderName.text = adminGiftConfig.name;
                profilePic.sprite = adminGiftConfig.profilePicture;
            }
        }

        public void ProcessMessage()
        {
            // Regular check if message can be processed.
            if (!mailBox.OpenMessage(this))
            {
                // If it's a gift and it failed, hearts are full.
                if (Message.type == "gift")
                {
                    TranslationService ts = GlobalState.TranslationService;
                    string title = ts.GetTranslationForKey(HEARTS_FULL_HEADER);
                    string body = ts.GetTranslationForKey(HEARTS_FULL_BODY);
                    GenericPopupConfig popup = new GenericPopupConfig()
                    {
                        title = title,
                        mainText = body
                    };
                    GlobalState.PopupService.EnqueueInFront(popup);
                }
            }
            // Sent whether or not the open succeeded, so the indicator reflects the inbox after
            // this attempt.
            GlobalState.EventService.Dispatch(new ClearNewMessagesNotificationEvent());
        }
    }
}
