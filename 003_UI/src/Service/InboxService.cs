/*
 * Shared service for the social inbox: holds messages keyed by string, and sends, fetches, deletes
 * and opens messages, with optional success callbacks.
 */
using Helpshift;
using Social.Inbox;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Service
{
    public interface InboxService : SharedService
    {
        int MessageCount { get; }
        Dictionary<string, Message> Messages { get; }

        void SendMessage(string id, string type, string subject, Dictionary<string, object> parameters, Action<bool> callback = null);
        /// <summary>
        /// Overload sending one message to several recipient ids at once; the callback is optional
        /// in both.
        /// </summary>
        void SendMessage(string[] ids, string type, string subject, Dictionary<string, object> parameters, Action<bool> callback = null);

        void GetMessages(Action<List<object>> callback);

        void DeleteMessages(List<string> messageIDs, Action<bool> callback = null);
        bool OpenMessage(Message message);
    }
}
