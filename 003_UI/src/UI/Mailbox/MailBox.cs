/*
 * Builds one MailBoxMessageEntry view per inbox message, keyed by the inbox key, and shows a
 * delayed "inbox full" popup at 100 or more messages. Entries call OpenMessage to process
 * themselves. A successful open destroys the view and drops its key. AcceptAll opens every entry
 * in turn unless hearts are exactly at the configured maximum, in which case it only shows the
 * hearts-full popup. Gift icons are loaded once per gift type and shared across entries.
 */
using System.Collections.Generic;
using UI.Popup;
using Social.Inbox;
using UnityEngine;
using System.Linq;
using Service;
using Model;

namespace UI.Mailbox
{
    /**A mail box might contain multiple mails that can be handled individually or at once.*/
    public class MailBox : MonoBehaviour
    {
        private const int MAX_MESSAGE_COUNT = 100;
        private const float FULL_INBOX_DELAY = 0.5f;
        private const string HEARTS_FULL_HEADER = "popup_heartsfull_title";
        private const string HEARTS_FULL_BODY = "popup_heartsfull";

        [SerializeField] private GameObject messageViewPrefab;
        [SerializeField] private Transform messagesViewTransform;

        private Dictionary<string, MailBoxMessageEntry> messageEntries = new Dictionary<string, MailBoxMessageEntry>();

        public void Start()
        {
            // Only a warning: setup still continues with all messages.
            if (GlobalState.InboxService.MessageCount >= MAX_MESSAGE_COUNT)
            {
                TranslationService ts = GlobalState.TranslationService;
                PopupHelper.EnqueueWithDelay(FULL_INBOX_DELAY, new GenericPopupConfig()
                {
                    title = ts.GetTranslationForKey("popup_inbox_title"),
                    mainText = ts.GetTranslationForKey("popup_inbox_full"),
                    Type = PopupType.Generic
                });
            }
            SetupMessageEntries();
        }

        /// <summary>
        /// Looks the view up by Message.id, so this relies on the inbox keys used when entries were
        /// added matching message ids. Failed opens leave the entry in place.
        /// </summary>
        public bool OpenMessage(MailBoxMessageEntry entry)
        {
            bool success = GlobalState.InboxService.OpenMessage(entry.Message);
            if (success) // remove the entry if opened.
            {
                Destroy(messageEntries[entry.Message.id].gameObject);
                messageEntries.Remove(entry.Message.id);
            }
            return success;
        }

        public void AcceptAll()
        {
            GameConfig config = Util.SingletonBehaviour<GlobalState>.Instance.Config;
            int maxHearts = config.purchasables.maxHearts;
            long quantity = GlobalState.User.purchasables.hearts.quantity;

            // Only exact equality blocks. With max 5 and 5 hearts nothing is opened, while with 4
            // hearts every entry is tried and failures stay listed.
            if (quantity == maxHearts)
            {
                TranslationService ts = GlobalState.TranslationService;
                string title = ts.GetTranslationForKey(HEARTS_FULL_HEADER);
                string body = ts.GetTranslationForKey(HEARTS_FULL_BODY);
                PopupService popupService = GlobalState.PopupService;
                popupService.EnqueueInFront(new GenericPopupConfig()
                {
                    title = title,
                    mainText = body
                });
            }
            else
            {
                // ToArray takes a snapshot first because OpenMessage removes keys from
                // messageEntries, and removing while enumerating the live dictionary would throw.
                foreach (var entry in messageEntries.Values.ToArray())
                {
                    OpenMessage(entry);
                }
            }
        }

        private void SetupMessageEntries()
        {
            RewardService rewardService = GlobalState.RewardService;
            AssetService assetService = GlobalState.AssetService;

            //Load and cache in icon sprites
            string defaultGiftName = "hearts";
            string iconName = "golden_heart";
            string defaultSpriteName = rewardService.GetAssetName(defaultGiftName);

            // The icon cache is pre-seeded with the default hearts sprite and the golden heart, so
            // those two types never go through the lookup below.
            var messageTypeIcons = new Dictionary<string, Sprite>
            {
                { defaultGiftName, assetService.LoadAsset<Sprite>(defaultSpriteName) },
                { iconName, assetService.LoadAsset<Sprite>(rewardService.GetAssetName(iconName))}
            };

            //Creating message object entries
            foreach (var msgKV in GlobalState.InboxService.Messages)
            {
                Message message = msgKV.Value;
                string messageGiftType = message.GiftType;

                //Load gift icon from cache
                if (!messageTypeIcons.ContainsKey(messageGiftType))
                {
                    if (rewardService.ContainsKey(messageGiftType))
                    {
                        messageTypeIcons[messageGiftType] = assetService.LoadAsset<Sprite>(rewardService.GetAssetName(messageGiftType));
                    }
                    else
                    {
                        messageGiftType = defaultGiftName;
                    }
                }

                //Add message entry
                messageEntries.Add(msgKV.Key, AddMessageView(message, messageTypeIcons[messageGiftType]));
            }
        }
        private MailBoxMessageEntry AddMessageView(Message message, Sprite icon)
        {
            // Parents the view under the list with worldPositionStays false, so the prefab keeps
            // its local layout values.
            var messageEntryObject = Instantiate(messageViewPrefab, messagesViewTransform, false);

            MailBoxMessageEntry messageEntry = messageEntryObject.GetComponent<MailBoxMessageEntry>();

            messageEntry.Init(this, message, icon);
            return messageEntry;
        }
    }
}
