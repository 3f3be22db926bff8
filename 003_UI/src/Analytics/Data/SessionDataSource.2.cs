/*
 * Supplies session-level analytics values, mostly GS.Api identifiers, plus a session type derived
 * from the stored app version. Construction registers for GSInitializedEvent. That handler starts
 * a coroutine on the GlobalState singleton, which polls until GS.Api.ClientId is set and then
 * dispatches SessionDataEvent. The session type is computed on first request and cached, and
 * computing it overwrites the user's stored lastAppVersion.
 */
using System.Collections;
using UnityEngine;
using gs;
using Util;
using Service;
using Events = Analytics.Events;

namespace Analytics.Data
{
    public sealed class SessionDataSource : BaseAnalyticsDataSource
    {
        /// <summary>
        /// Seconds WaitForClientID waits between ClientId checks.
        /// </summary>
        public const float CLIENT_ID_POLL_RATE = 1f; 

        private const string SESSION_TYPE = "session_type";
        private const string BACKEND_ID = "backend_id";
        private const string PUSH_NOTIFICATION_TOKEN_ID = "token_id";
        private const string ADVERTISER_ID = "advertiser_id";
        private const string LOCALE = "loc";
        private const string JUDI = "judi";

        /// <summary>
        /// Cached result of GetSessionType; null until the first request, then IN, UP or NONE for
        /// the life of this instance.
        /// </summary>
        private string sessionType;

        public SessionDataSource()
        {
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }

        [DataProvider(SESSION_TYPE)]
        private object SessionType(GameEvent gameEvent) { return GetSessionType(); }

        [DataProvider(BACKEND_ID)]
        private object BackendID(GameEvent gameEvent) { return GS.Api.ClientId;  }

        [DataProvider(PUSH_NOTIFICATION_TOKEN_ID)]
        private object PushNotificationTokenID(GameEvent gameEvent)
        {
            string token = GS.Api.GetIdentifier<string>("deviceToken");
            
            // Falls back to the notifications service when GS.Api holds no non-empty device token.
            if (string.IsNullOrEmpty(token))
            {
                token = GlobalState.NotificationsService.GetPushNotificationsToken();
            }

            return token;
        }
        
        [DataProvider(ADVERTISER_ID)]
        private object AdvertiserID(GameEvent gameEvent) { return GS.Api.GetIdentifier<object>("idfa"); }

        [DataProvider(LOCALE)]
        private object Locale(GameEvent gameEvent) { return GS.Api.GetIdentifier<object>("locale"); }

        [DataProvider(JUDI)]
        private object Judi(GameEvent gameEvent) { return gs.judi.JudiManager.GetJUDI(); }

        private void OnGSInitialized(GSInitializedEvent gameEvent)
        {
            SingletonBehaviour<GlobalState>.Instance.StartCoroutine(WaitForClientID());
        }

        private IEnumerator WaitForClientID()
        {
            // If ClientId never becomes non-null, the loop keeps waiting and SessionDataEvent is
            // never dispatched.
            while (GS.Api.ClientId == null)
            {
                yield return new WaitForSeconds(CLIENT_ID_POLL_RATE);
            }
            GlobalState.EventService.Dispatch(new Events.SessionDataEvent());
        }

        private string GetSessionType()
        {
            // Computed once per instance because the write below makes the stored version equal
            // the running one, so recomputing would always give NONE.
            if (string.IsNullOrEmpty(sessionType))
            {
                sessionType = "NONE";

                string application = Application.version;
                string lastAppVersion = GlobalState.User.sessions.lastAppVersion;

                // Example: no stored version gives IN; stored 1.2 with running 1.3 gives UP and
                // stores 1.3; equal versions keep NONE.
                if (string.IsNullOrEmpty(lastAppVersion))
                {
                    sessionType = "IN";
                }
                else if (application != lastAppVersion)
                {
                    sessionType = "UP";
                }

                GlobalState.User.sessions.lastAppVersion = application;
            }
            
            return sessionType;
        }
    }
}
