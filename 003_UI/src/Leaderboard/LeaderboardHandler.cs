/*
 * Serves leaderboard data from the game backend and caches profile pictures. The constructor
 * subscribes to the backend-initialized event; when that event fires, the handler loads the
 * default portrait list and requests the current leaderboard events. Fetched events are filtered,
 * stored in Events and sent to OnUpdateEvents listeners. A failed events request falls back to the
 * last successful response, or sends null when there is none. The fetch and acknowledge calls
 * report errors by passing null to their callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using gs;
using gs.model;

using UnityEngine;

using UI.Popup;

using Util;

namespace Leaderboard
{	
	public class LeaderboardHandler : Service.LeaderboardService, Service.SharedService
	{
		private const string SOCIAL_PREFIX = "fb";
		private const string PORTRAIT_LIST = "PVPPortraitList";
		private const int LEADERBOARD_DEFAULT_SIZE = 50;

		/// <summary>
		/// Sprites keyed by user id, so each user's picture is downloaded or picked only once after
		/// it is stored.
		/// </summary>
		private Dictionary<string, Sprite> profilePictures = new Dictionary<string, Sprite>();
		/// <summary>
		/// Raw data from the last successful events request, replayed when a later request fails.
		/// </summary>
		private IDictionary<string, object> cachedServerResponse;
		
		
		public LeaderboardEvents Events { get; private set; }

		private PVP.PortraitList portraitList;

		public LeaderboardHandler()
		{
			GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
		}

		public void GetProfilePicture(LeaderboardUser user, Action<Sprite> callback)
		{
			// Checked in this order: cached sprite, then a download for ids starting with the
			// social prefix, then the next default portrait.
			if (profilePictures.ContainsKey(user.id))
			{
				callback(profilePictures[user.id]);
			}
			else if (user.id.StartsWith(SOCIAL_PREFIX))
			{
				GlobalState.Instance.StartCoroutine(
					LoadImage(user.display.img, user.id, callback));
			}
			else
			{
				// Needs portraitList, which is set only after the asynchronous asset load started
				// on backend initialization has finished.
				profilePictures[user.id] = portraitList.Next();
				callback(profilePictures[user.id]);
			}
		}

		/// <summary>
		/// Starts with an empty handler so that raising the event never finds it null, even without
		/// subscribers.
		/// </summary>
		public event Action<LeaderboardEvents> OnUpdateEvents = new Action<LeaderboardEvents>((LeaderboardEvents a) => { });

		public void UpdateUserInLeaderboard(string leaderboardId, Action<LeaderboardData> callback)
		{
			// First update user on backend then fetch. If update fails fetch anyway.
			GS.Api.leaderboard.updateUser(leaderboardId, (data) => FetchTopLeaderboard(leaderboardId, callback, LEADERBOARD_DEFAULT_SIZE), (error) => FetchTopLeaderboard(leaderboardId, callback, LEADERBOARD_DEFAULT_SIZE));
		}

		public void FetchTopLeaderboard(string leaderboardId, Action<LeaderboardData> callback, int leaderboardSize = LEADERBOARD_DEFAULT_SIZE)
		{
			// Requests leaderboardSize users from offset 0 and converts the generic response into
			// LeaderboardData; any error yields null.
			GS.Api.leaderboard.fetchTopUsers(leaderboardId, leaderboardSize, 0, data => callback(data.FromGenericObject<LeaderboardData>()), error => callback(null));
		}

		public void FetchUsersLeaderboard(string leaderboardId, Action<LeaderboardData> callback, List<object> ids)
		{
			// Same conversion as FetchTopLeaderboard, but only for the given user ids.
			GS.Api.leaderboard.fetchUsers(leaderboardId, ids, data => callback(data.FromGenericObject<LeaderboardData>()), error => callback(null));
		}

		public void AckUserReward(string leaderboardId, Action<IDictionary<string, object>> callback = null) {
			// Falls back to a no-op, so the error path can always call back with null.
			if (callback == null) {
				callback = (a) => {};
			}
			GS.Api.leaderboard.ackReward(leaderboardId, callback, error => callback(null));
		}
		
		public void ForceUpdateEvents()
		{
			UpdateLederboardEvents();
		}

		void UpdateLederboardEvents()
		{
			gs.GS.Api.leaderboard.getLeaderboards(OnGetEventsSuccess, LogAPIError);
		}
		
		void OnGSInitialized()
		{
			// The handler unsubscribes on its first call, so the setup below runs once.
			GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);

			GetDefaultProfilePictures();
			UpdateLederboardEvents();
		}

		void GetDefaultProfilePictures()
		{
			GlobalState.AssetService.LoadAssetAsync<PVP.PortraitList>(PORTRAIT_LIST, 
				p => 
				{
					portraitList = p;
				}
			);
		}

		void OnGetEventsSuccess(IDictionary<string, object> data)
		{
			// Cache server response for fallback
			cachedServerResponse = data;

			// Filter concluded events
			IDictionary<string, object> events = (IDictionary<string, object>)data["leaderboards"];
			Dictionary<string, object> downloadedEvents = new Dictionary<string, object>();
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			foreach (var evt in events)
			{
				// Keys containing "global-" are kept no matter what their reward time is.
				bool isGlobal = evt.Key.Contains("global-");
				var leaderboardEvent = ((IDictionary<string, object>)evt.Value).FromGenericObject<LeaderboardEvent>();
				// rewardTime is compared in Unix milliseconds: with a reward time of 5000 and a
				// current time of 6000, the event is dropped unless it is global.
				if (leaderboardEvent.rewardTime > DateTimeUtil.GetUnixTimeInMilliseconds() || isGlobal)
				{
					downloadedEvents.Add(evt.Key, leaderboardEvent);
				}
				// else it's a concluded event
			}
			// The filtered events are wrapped under the same "leaderboards" key so that the
			// generic conversion yields a LeaderboardEvents.
			dictionary.Add("leaderboards", downloadedEvents);
			Events = dictionary.FromGenericObject<LeaderboardEvents>();

			OnUpdateEvents(Events);
		}
		
		void LogAPIError(APIError error)
		{
			GlobalState.GetLogger(GetType()).Info("LogAPIError: {0}", error);
			// The cached response is replayed only if its "leaderboards" map has at least one key;
			// any cast or lookup exception stops the replay.
			if (cachedServerResponse != null)
			{
				try
				{
					// Test response
					var data = cachedServerResponse;
					var events = (IDictionary<string, object>) data["leaderboards"];
					if (events.Keys.Count > 0)
					{
						OnGetEventsSuccess(cachedServerResponse);
					}
				}
				catch (Exception e)
				{
				}
			}
			else
			{
				// With no cached response, listeners receive null for Events.
				OnUpdateEvents(null);
			}
		}

		IEnumerator LoadImage(string url, string userId, Action<Sprite> callback)
		{
			WWW www = new WWW(url);
			// Yielding the WWW object suspends the coroutine until the request has finished.
			yield return www;

			// The sprite is cached and the callback is run only when a texture came back.
			if (www.texture != null)
			{
				Texture2D texture = www.texture;
				Rect rect = new Rect(0, 0, texture.width, texture.height);
				// The sprite covers the whole texture, with a centred pivot and 100 pixels per
				// unit.
				profilePictures[userId] = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 100);
				callback(profilePictures[userId]);
			}
			www.Dispose();
		}
	}
}
