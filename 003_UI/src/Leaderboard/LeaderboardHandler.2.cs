/*
 * Waits for GS initialization, then loads the portrait list and requests the leaderboard events. A
 * successful response is cached whole, filtered to events whose reward time is still ahead or
 * whose key contains "global-", and published through Events and OnUpdateEvents. A failed refresh
 * replays the cached response if it has leaderboards; with no cache, subscribers get null. Thin
 * wrappers fetch, update and acknowledge leaderboards and pass null to their callbacks on error.
 * Profile pictures are cached per user id, downloaded for "fb" ids and drawn from the shared
 * portrait list for everyone else.
 */
using Analytics.Events;
using PVP;
using Questing;
using Util;
using gs;
using Service;
using gs.api;
using UI.Popup;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Leaderboard
{
    public class LeaderboardHandler : LeaderboardService
    {
        /// <summary>
        /// Ids starting with this prefix count as social players, whose picture is downloaded from
        /// display.img.
        /// </summary>
        private const string SOCIAL_PREFIX = "fb";
        private const string PORTRAIT_LIST = "PVPPortraitList"; //Naming it here as "PVPPortraitList" because we want to reuse the list of portraits list from existing PVP portraits here
        /// <summary>
        /// Number of top users requested by default, always starting at offset 0.
        /// </summary>
        private const int LEADERBOARD_DEFAULT_SIZE = 50;
        /// <summary>
        /// Receives the filtered events on success, or null when a refresh fails with nothing
        /// cached; the empty default handler lets it be invoked without a null check.
        /// </summary>
        public event Action<LeaderboardEvents> OnUpdateEvents = _ => { };

        /// <summary>
        /// Last successful getLeaderboards response, replayed by LogAPIError when a later refresh
        /// fails.
        /// </summary>
        private IDictionary<string, object> cachedServerResponse;
        /// <summary>
        /// Filled asynchronously after GS initialization; GetProfilePicture for non-social ids
        /// needs it to be loaded first.
        /// </summary>
        private PortraitList portraitList;
        /// <summary>
        /// Sprite cache keyed by user id, holding both downloaded pictures and assigned portraits,
        /// so a user keeps the same picture.
        /// </summary>
        private Dictionary<string, Sprite> profilePictures = new Dictionary<string, Sprite>();

        public LeaderboardEvents Events { get; private set; }

        /// <summary>
        /// All network and asset work is deferred until the GS initialized event arrives.
        /// </summary>
        public LeaderboardHandler()
        {
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }

        /// <summary>
        /// For "fb" ids a cached sprite is returned at once; otherwise a download starts and the
        /// callback fires only if it yields a texture. Other ids are given the next portrait once
        /// and then get the same one every time.
        /// </summary>
        public void GetProfilePicture(LeaderboardUser user, Action<Sprite> callback)
        {
            if (user.id.StartsWith(SOCIAL_PREFIX))
            {
                if (profilePictures.ContainsKey(user.id))
                {
                    callback(profilePictures[user.id]);
                }
                else
                {
                    // The sprite is cached only when the download finishes, so repeated calls
                    // before then each start their own download.
                    SingletonBehaviour<GlobalState>.Instance.StartCoroutine(LoadImage(user.display.img, user.id, callback));
                }
            }
            else
            {
                if (!profilePictures.ContainsKey(user.id))
                {
                    // For example, the first user asked about gets portrait A and the second gets
                    // B; asking about the first user again still returns A.
                    profilePictures[user.id] = portraitList.Next();
                }
                callback(profilePictures[user.id]);
            }
        }

        /// <summary>
        /// The top list is refetched whether the update succeeds or fails, so the callback always
        /// gets the fetch result, or null if that fetch fails.
        /// </summary>
        public void UpdateUserInLeaderboard(string leaderboardId, Action<LeaderboardData> callback)
        {
            gs.GS.Api.leaderboard.updateUser(leaderboardId, __ =>
            {
                FetchTopLeaderboard(leaderboardId, callback);
            }, (__) =>
            {
                FetchTopLeaderboard(leaderboardId, callback);
            });
        }

        /// <summary>
        /// Requests leaderboardSize users from offset 0; the callback gets the parsed data, or null
        /// on any API error.
        /// </summary>
        public void FetchTopLeaderboard(string leaderboardId, Action<LeaderboardData> callback, int leaderboardSize = LEADERBOARD_DEFAULT_SIZE)
        {
            gs.GS.Api.leaderboard.fetchTopUsers(leaderboardId, leaderboardSize, 0, dataObject =>
            {
                callback(dataObject.FromGenericObject<LeaderboardData>());
            }, error =>
            {
                callback(null);
            });
        }

        /// <summary>
        /// Same contract as FetchTopLeaderboard, but for the given user ids.
        /// </summary>
        public void FetchUsersLeaderboard(string leaderboardId, Action<LeaderboardData> callback, List<object> ids)
        {
            gs.GS.Api.leaderboard.fetchUsers(leaderboardId, ids, dataObject =>
            {
                callback(dataObject.FromGenericObject<LeaderboardData>());
            }, error =>
            {
                callback(null);
            });
        }

        /// <summary>
        /// The callback defaults to a no-op so the error path can call it; it gets the server
        /// response on success and null on error.
        /// </summary>
        public void AckUserReward(string leaderboardId, Action<IDictionary<string, object>> callback = null)
        {
            if (callback == null)
            {
                callback = x => { };
            }
            gs.GS.Api.leaderboard.ackReward(leaderboardId, callback, error =>
            {
                callback(null);
            });
        }

        /// <summary>
        /// Re-requests the events outside the init path; results arrive through OnUpdateEvents or
        /// LogAPIError.
        /// </summary>
        public void ForceUpdateEvents()
        {
            UpdateLederboardEvents();
        }

        private void UpdateLederboardEvents()
        {
            gs.GS.Api.leaderboard.getLeaderboards(OnGetEventsSuccess, LogAPIError);
        }

        /// <summary>
        /// Detaches itself, starts the portrait list load and sends the first events request; the
        /// two run in parallel, so events can arrive before portraits are ready.
        /// </summary>
        private void OnGSInitialized()
        {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);
            GetDefaultProfilePictures();
            UpdateLederboardEvents();
        }

        private void GetDefaultProfilePictures()
        {
            GlobalState.AssetService.LoadAssetAsync<PortraitList>(PORTRAIT_LIST, portraits =>
            {
                portraitList = portraits;
            });
        }

        private void OnGetEventsSuccess(IDictionary<string, object> data)
        {
            // The raw response is cached before filtering, so a replay refilters it against the
            // time of the replay.
            cachedServerResponse = data;
            // The response must hold a "leaderboards" dictionary; a missing key or another type
            // throws here.
            IDictionary<string, object> leaderboards = (IDictionary<string, object>)data["leaderboards"];
            var leaderboardsDict = new Dictionary<string, object>();
            var returnables = new Dictionary<string, object>();
            foreach (var kvp in leaderboards)
            {
                // Keys containing "global-" are kept whatever their reward time.
                bool isGlobalLeaderboard = kvp.Key.Contains("global-");
                var leaderboardInfoData = ((IDictionary<string, object>)kvp.Value).FromGenericObject<LeaderboardEvent>();
                // rewardTime is compared in Unix milliseconds: with rewardTime 1,000 and now 2,000
                // the event is dropped unless it is global.
                if (leaderboardInfoData.rewardTime > DateTimeUtil.GetUnixTimeInMilliseconds() || isGlobalLeaderboard)
                {
                    leaderboardsDict.Add(kvp.Key, leaderboardInfoData);
                }
            }
            // Wrapped under the same key and converted through FromGenericObject, so the result
            // takes the LeaderboardEvents shape.
            returnables.Add("leaderboards", leaderboardsDict);
            Events = returnables.FromGenericObject<LeaderboardEvents>();
            OnUpdateEvents(Events);
        }

        /// <summary>
        /// Logs the error, then replays a cached response that has at least one leaderboard through
        /// the success path. A cached but empty response, or a replay that throws, publishes
        /// nothing; with no cache, subscribers get null.
        /// </summary>
        private void LogAPIError(APIError error)
        {
            GlobalState.GetLogger(GetType()).Info("LogAPIError: {0}", error);
            //Only send a failure events if we have no cached 
            //else pass the cached leaderboard rewards
            if (cachedServerResponse != null)
            {
                try
                {
                    var localData = cachedServerResponse;
                    var localtLeaderboards = (IDictionary<string, object>)localData["leaderboards"];
                    if (localtLeaderboards.Keys.Count > 0)
                    {
                        OnGetEventsSuccess(cachedServerResponse);
                    }
                }
                catch (Exception) { }
            }
            else
            {
                OnUpdateEvents(null);
            }
        }

        private IEnumerator LoadImage(string url, string userId, Action<Sprite> callback)
        {
            WWW www = new WWW(url);
            yield return www;
            if (www.texture != null)
            {
                Texture2D texture = www.texture;
                Rect rect = new Rect(0, 0, texture.width, texture.height);
                profilePictures[userId] = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 100);
                callback(profilePictures[userId]);
            }
            www.Dispose();
        }
    }
}
