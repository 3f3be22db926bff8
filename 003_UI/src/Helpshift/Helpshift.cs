/*
 * Declares the Helpshift SDK's shared enums and callback interfaces: auth failure reasons, inbox
 * message action kinds, and listeners for dex loading, unread campaign message counts, inbox
 * message changes and inbox push notification taps, plus a dispatcher that routes an API call by
 * method identifier with untyped arguments.
 */
using UnityEngine;

namespace Helpshift
{
    public enum HelpshiftAuthFailureReason
    {
        AUTH_TOKEN_NOT_PROVIDED,
        INVALID_AUTH_TOKEN
    }
    public enum HelpshiftInboxMessageActionType
    {
        UNKNOWN,
        OPEN_DEEP_LINK,
        SHOW_FAQS,
        SHOW_FAQ_SECTION,
        SHOW_CONVERSATION,
        SHOW_SINGLE_FAQ,
        SHOW_ALERT_TO_RATE_APP
    }

    public interface IDexLoaderListener
    {
        void onDexLoaded();
    }

    public interface IHelpshiftCampaignsDelegate
    {
        void didReceiveUnreadMessagesCount(int count);
    }

    /// <summary>
    /// Every callback here except InboxMessageAdded identifies its message only by the identifier
    /// string.
    /// </summary>
    public interface IHelpshiftInboxDelegate
    {
        void InboxMessageAdded(HelpshiftInboxMessage message);
        void IconImageDownloaded(string messageIdentifier);
        void CoverImageDownloaded(string messageIdentifier);
        void InboxMessageDeleted(string messageIdentifier);
        void InboxMessageMarkedAsSeen(string messageIdentifier);
        void InboxMessageMarkedAsRead(string messageIdentifier);
    }

    public interface IHelpshiftInboxPushNotificationDelegate
    {
        void OnInboxMessagePushNotificationClicked(string messageIdentifier);
    }

    public interface IWorkerMethodDispatcher
    {
        void resolveAndCallApi(string methodIdentifier, string api, object[] args);
    }
}
