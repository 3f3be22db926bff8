/*
 * Supplies analytics values through methods tagged with DataProvider keys, each reading its value
 * fresh when called, except the session type, which is worked out once and cached. After the GS
 * initialized event, a coroutine checks the client id once per poll interval and dispatches
 * SessionDataEvent when it is set.
 */
using gs;

using System.Collections;

using Analytics.Events;
using Event;

namespace Analytics.Data
{
	public sealed class SessionDataSource : BaseAnalyticsDataSource {

		/// <summary>
		/// Seconds between client id checks.
		/// </summary>
		public const float CLIENT_ID_POLL_RATE = 1f;

		private const string SESSION_TYPE = "session_type";
		private const string BACKEND_ID = "backend_id";
		private const string PUSH_NOTIFICATION_TOKEN_ID = "token_id";
		private const string ADVERTISER_ID = "advertiser_id";
		private const string LOCALE = "loc";
		private const string JUDI = "judi";

		private string sessionType;

		public SessionDataSource() : base() {
			EventRegistry registry = GlobalState.EventService.Persistent;
			registry.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
		}

		[DataProvider(SESSION_TYPE)]
		private object SessionType(GameEvent gameEvent) {
			return GetSessionType();
		}

		[DataProvider(BACKEND_ID)]
		private object BackendID(GameEvent gameEvent) {
			return GS.Api.ClientId;
		}

		[DataProvider(PUSH_NOTIFICATION_TOKEN_ID)]
		private object PushNotificationTokenID(GameEvent gameEvent) {
			string token = GS.Api.GetIdentifier<string>("deviceToken");
			// When GS has no token or an empty one, the remote notification service's token is
			// used instead.
			if (string.IsNullOrEmpty(token)) { 
				token = GlobalState.Instance.Services.Get<Notifier.Remote.RemoteNotificationService>().DeviceToken; 
			}
			return token;
		}

		[DataProvider(ADVERTISER_ID)]
		private object AdvertiserID(GameEvent gameEvent) {
			return GS.Api.GetIdentifier<object>("idfa");
		}

		[DataProvider(LOCALE)]
		private object Locale(GameEvent gameEvent) {
			return GS.Api.GetIdentifier<object>("locale");
		}

		[DataProvider(JUDI)]
		private object Judi(GameEvent gameEvent) {
			return gs.judi.JudiManager.GetJUDI();
		}

		private void OnGSInitialized(GSInitializedEvent gameEvent) {
			GlobalState.Instance.StartCoroutine(WaitForClientID());
		}

		private IEnumerator WaitForClientID() {
			// This waits until the id is non-null; an empty string also ends the wait.
			while (GS.Api.ClientId == null) {
				yield return new UnityEngine.WaitForSeconds(CLIENT_ID_POLL_RATE);
			}
			GlobalState.EventService.Dispatch(new SessionDataEvent());
		}

		private string GetSessionType() {
			// Computed only on the first call, so later calls keep the first answer even though
			// the stored version changes below.
			if (string.IsNullOrEmpty(sessionType)) {
				// Update Session Type 
				sessionType = "NONE";
				string currentVersion = UnityEngine.Application.version;
				string lastVersion = GlobalState.User.sessions.lastAppVersion;
				// No stored version gives "IN"; a stored "1.2" with a current "1.3" gives "UP";
				// matching versions keep "NONE".
				if (string.IsNullOrEmpty(lastVersion)) {
					sessionType = "IN";
				} else if (currentVersion != lastVersion) {
					sessionType = "UP";
				}

				// After this write, any new comparison sees matching versions and gives "NONE".
				GlobalState.User.sessions.lastAppVersion = currentVersion;
			}

			return sessionType;
		}
	}
}
