/*
 * Sends heart gifts and heart requests to a set of recipient ids. Each public method first builds
 * a message from a translation and the user's name and issues an app request. Only in that
 * request's callback does it write the inbox message, record the send on the user's social data
 * and dispatch one analytics event per recipient, all tagged with the app request's id.
 */
using System.Collections.Generic;
using Util;
using Analytics.Events;
using Service;

namespace Social.Inbox
{
    public static class InboxHelper
    {
		private const string SEND_HEART_MESSAGE = "Send_Heart_Message";

		public static void SendLives(string[] ids, System.Action<bool> callback = null)
		{
			string sendString = SetUserNameInMessage("popup_inbox_heartreceived");
			// The gift is sent from inside the callback so that result.RequestID is available for
			// the message data and the events.
			AppRequestHelper.SendLifeAppRequest(sendString, ids, (result) => {
				SendGift("hearts", 1, sendString, ids, result.RequestID, callback);
			});
		}

		public static void RequestLives(string[] ids, System.Action<bool> callback = null)
		{
			string sendString = SetUserNameInMessage("popup_inbox_heartrequest");
			AppRequestHelper.AskLifeAppRequest(sendString, ids, (result) =>
			{
				SendGiftAsk("hearts", 1, sendString, ids, result.RequestID, callback);
			});
		}

		private static void SendGiftAsk(string giftType, int quantity, string subject, string[] ids, string requestID, System.Action<bool> callback)
		{
			var inboxService = SingletonBehaviour<GlobalState>.Instance.Services.Get<InboxService>();
			// Unlike SendGift, the request message's data carries no requestID; the id only
			// reaches the SocialAskGiftEvent.
			inboxService.SendMessage(
				ids,
				"request",
				subject,
				new Dictionary<string, object>()
				{
					{ "type", giftType },
					{ "quantity", quantity }
				},
				callback);

			GlobalState.User.social.RecordSendRequests(ids);

			EventService evt = GlobalState.EventService;
			foreach (string id in ids)
			{
				evt.Dispatch(new SocialAskGiftEvent(giftType, quantity, id, requestID));
			}
		}

		private static string SetUserNameInMessage(string messageKey)
		{
			// The translation is used as a format string, so a {0} in it is replaced by
			// FBService's UserName.
			string translation = GlobalState.TranslationService.GetTranslationForKey(messageKey);
			var fbService = SingletonBehaviour<GlobalState>.Instance.Services.Get<FBService>();
			return string.Format(translation, fbService.UserName);
		}

		private static void SendGift(string giftType, int quantity, string subject, string[] ids, string requestID, System.Action<bool> callback)
		{
			var inboxService = SingletonBehaviour<GlobalState>.Instance.Services.Get<InboxService>();
			inboxService.SendMessage(
				ids,
				"gift",
				subject,
				new Dictionary<string, object>()
				{
					{ "type", giftType },
					{ "quantity", quantity },
					{ "requestID", requestID }
				},
				callback);

			GlobalState.User.social.RecordSendGifts(ids);

			EventService evt = GlobalState.EventService;
			foreach (string id in ids)
			{
				evt.Dispatch(new SocialSendGiftEvent(giftType, id, requestID));
			}
		}
    }
}
