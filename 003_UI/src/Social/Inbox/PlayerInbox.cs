/*
 * Keeps a local cache of the player's GS inbox messages and turns opened messages into rewards or
 * replies. Messages arrive as generic dictionaries from GS.Api.inbox.List and are deserialized
 * into Message and MessageData, keyed by message id. The first fetch runs once the GS initialized
 * event fires, and every later read of Messages starts a new fetch. OpenMessage routes gifts
 * through CollectGift and RewardGift, which apply the reward through RewardService and delete the
 * message both locally and on the server. Requests are deleted at once and answered with a heart
 * when the user may send one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using gs;
using Util;
using Service;
using Analytics.Events;

namespace Social.Inbox
{
    [Serializable]
    public class MessageData
    {
        public string type;
        public string subType;
        /// <summary>
        /// Held as long to match the deserialized data, but cast to int wherever it becomes a
        /// reward or event amount.
        /// </summary>
        public long quantity;
        public bool isFree = false;
        public string requestID = string.Empty;
    }

    [Serializable]
    public class Message
    {
        public string id;
        public string type;
        public string fromId;
        public string subject;
        public long timestamp;
        public MessageData data;

        public System.Collections.Generic.IDictionary<string, object> GenericData => Util.SerializeUtil.ToGenericObject(this.data);

        public string GiftType
        {
            get
            {
                // Admin gifts carry the reward key in subType; other messages use type.
                return (type == "adminGift") ? data.subType : data.type;
            }
        }

        public static Message Create(string type, string subject, string itemType)
        {
            // Setting type and subType to the same itemType makes GiftType return itemType
            // whatever the message type is.
            Message msg = new Message { type = type, subject = subject, data = new MessageData { type = itemType, subType = itemType } };
            return msg;
        }
    }

    public class PlayerInbox : MonoBehaviour, InboxService, SharedService
    {
        //message id -> GS message
        private Dictionary<string, Message> messages;

        public int MessageCount => messages.Count;

        public Dictionary<string, Message> Messages
        {
            get
            {
                // Returns the dictionary as it stands; entries from the List request started here
                // are merged in only when GetMessagesCallback runs.
                GetMessages(GetMessagesCallback);
                return messages;
            }
        }

        public void Start()
        {
            // The dictionary exists only after Start, so the members that read it rely on Start
            // having run.
            messages = new Dictionary<string, Message>();
            SingletonBehaviour<GlobalState>.Instance.Services.SetInstance<InboxService>(this);
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }

        public void SendMessage(string id, string type, string subject, Dictionary<string, object> parameters, System.Action<bool> callback = null)
        {
            GS.Api.inbox.Send(id, type, subject, parameters, callback);
        }

        public void SendMessage(string[] ids, string type, string subject, Dictionary<string, object> parameters, System.Action<bool> callback = null)
        {
            GS.Api.inbox.Send(ids, type, subject, parameters, callback);
        }

        public void GetMessages(System.Action<List<object>> callback)
        {
            GS.Api.inbox.List(callback, false, 0, 0);
        }

        public void DeleteMessages(List<string> messageIDs, Action<bool> callback = null)
        {
            // Local entries are removed before the server delete is requested, so the cache drops
            // them whatever the callback reports.
            foreach (var id in messageIDs)
            {
                messages.Remove(id);
            }
            GS.Api.inbox.Del(messageIDs, callback);
        }

        public bool OpenMessage(Message message)
        {
            bool shouldDeleteMessage = false;
            if (message.type == "gift" || message.type == "adminGift")
            {
                shouldDeleteMessage = CollectGift(message);
            }
            else if (message.type == "request")
            {
                shouldDeleteMessage = true;
                // Requests are deleted as soon as they are opened, and a heart goes back only if
                // the sender is allowed another gift.
                GlobalState.InboxService.DeleteMessages(new List<string>() { message.id }, null);
                if (GlobalState.User.social.CanSendGift(message.fromId))
                {
                    InboxHelper.SendLives(new string[] { message.fromId }, null);
                }
            }
            return shouldDeleteMessage;
        }

        private bool CollectGift(Message message)
        {
            bool shouldDeleteMessage = false;
            var giftType = message.GiftType;

            if (giftType == "hearts")
            {
                int maxHearts = SingletonBehaviour<GlobalState>.Instance.Config.purchasables.maxHearts;
                long hearts = GlobalState.User.purchasables.hearts.quantity;
                // Hearts are collected only below the cap: with maxHearts 5 and 5 hearts held, the
                // message stays and false is returned.
                if (hearts < maxHearts)
                {
                    shouldDeleteMessage = true;
                    GlobalState.EventService.Dispatch(new GiftReceivedEvent(message.id, message.fromId, (int)message.data.quantity, message.data.requestID));
                }
            }
            else if (message.type == "adminGift" && GlobalState.RewardService.ContainsKey(giftType))
            {
                shouldDeleteMessage = true;
                GlobalState.EventService.Dispatch(new BonusReceivedEvent(message.type, (int)message.data.quantity, null, null));
                if (giftType == "coins")
                {
                    GlobalState.EventService.Dispatch(new ReceiveCoinsEvent((int)message.data.quantity, ReceiveCoinsEvent.Source.Gift));
                }
            }
            else
            {
                // Any other message, including a plain gift whose type is not hearts, is deleted
                // without applying a reward.
                shouldDeleteMessage = true;

                Debug.LogWarning($"Deleting message {message.id} with bad reward key {giftType}");
                GlobalState.InboxService.DeleteMessages(new List<string>() { message.id }, null);
                return shouldDeleteMessage;
            }
            if (shouldDeleteMessage)
            {
                RewardGift(giftType, (int)message.data.quantity, message.id);
            }
            return shouldDeleteMessage;
        }

        private void RewardGift(string giftType, int quantity, string id)
        {
            GlobalState.RewardService.Create(giftType).Apply(quantity);
            GlobalState.InboxService.DeleteMessages(new List<string>() { id }, null);
        }

        private void GetMessagesCallback(List<object> results)
        {
            if (results != null)
            {
                // Each result is cast to a string-keyed dictionary. A fetched id overwrites its
                // cached message, and cached messages absent from the results stay.
                foreach (Dictionary<string, object> obj in results)
                {
                    Message msg = SerializeUtil.FromGenericObject<Message>(obj);
                    messages[msg.id] = msg;
                }
            }
            else
            {
                Debug.LogWarning("Player inbox failed to get messages");
            }
        }

        //will be called in QSM once then removed from the event service
        private void OnGSInitialized()
        {
            // Removing the handler first keeps the initial fetch to a single run.
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);
            GetMessages(GetMessagesCallback);           
        }
    }
}
