/*
 * Keeps the client's view of PVP events and of the player's race group, fetching both from the
 * server and deserializing the replies. After GS initializes, GetEvents loads the event list,
 * picks an event when none is active, and then requests the group. Each group reply goes through
 * Update, which ranks members, assigns portraits, stores intermediate rewards and reacts to an
 * acknowledged final reward. Level-ups, level transitions and avatar movement, subscribed in the
 * constructor, keep the score and rewards current. Raw replies are cached so a failed request can
 * replay the last good one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using gs;
using Analytics.Events;
using Service;
using UnityEngine;
using UI.Map;
using UI.Popup;
using LiveEvents.Events;
using Util;
using UI;


namespace PVP
{
    public sealed class PVPEventHandler : PVPService, SharedService
    {
        #region Fields


        private const string SOCIAL_PREFIX = "fb";
        private const string PORTRAIT_LIST = "PVPPortraitList";

        /// <summary>
        /// Maps each group member object back to its key in Group.users, so portraits and the
        /// local-player check can be looked up from a User.
        /// </summary>
        private readonly Dictionary<User, string> userIDMap = new Dictionary<User, string>();
        /// <summary>
        /// Keyed by user ID; entries survive group updates and are cleared only when no event ID is
        /// set.
        /// </summary>
        private readonly Dictionary<string, Sprite> portraits = new Dictionary<string, Sprite>();

        private List<User> positions;
        /// <summary>
        /// Last raw value returned by a group or score request, replayed by UseCached when a later
        /// request fails.
        /// </summary>
        private IDictionary<string, object> cachedPVPResponse;
        /// <summary>
        /// Last raw value returned by getEvents, used as a fallback when a later fetch fails.
        /// </summary>
        private IDictionary<string, object> cachedPVPEventResponse;
        private PortraitList portraitList;
        private PVPResponse latestPVPResponse;
        private PVPEventResponse latestEventResponse;
        /// <summary>
        /// Rewards from the latest group reply still waiting to be claimed; null means none are
        /// pending.
        /// </summary>
        private List<RewardInfo> intermediateRewards;
        private bool claimed;
        public bool showPortrait = false;

        #endregion


        #region Properties


        public bool NewlyEnrolled { get; set; }

        public List<User> Positions { get { return positions; } }

        public string EventID { get { return GlobalState.User.pvp.eventID; } }

        /// <summary>
        /// While Enabled, the dictionary indexer throws if EventID isn't among the loaded events.
        /// </summary>
        public Event Event { get { return Enabled ? Events[EventID] : null; } }

        /// <summary>
        /// Both an event list and a group reply are required; either one alone leaves PVP disabled.
        /// </summary>
        public bool Enabled { get { return Events != null && Group != null; } }

        public User User { get { return Group == null ? null : Group.users[UserID]; } }

        public bool HasIntermediateRewards { get { return intermediateRewards != null; } }

        public Group Group { get { return latestPVPResponse == null ? null : latestPVPResponse.group; } }

        public bool ShowPortrait {
            get { return showPortrait; }
            set { showPortrait = value; }
        }

        public Dictionary<string, Event> Events { get { return latestEventResponse == null ? null : latestEventResponse.events; } }

        /// <summary>
        /// The player's key in Group.users is the social ID when one is set, otherwise the client
        /// ID.
        /// </summary>
        private string UserID { get { return string.IsNullOrEmpty(GS.Api.SocialId) ? GS.Api.ClientId : GS.Api.SocialId; } }

        public long TimeRemaining {
            get {
                long timeRemaining = 0;
                if (Event != null) {
                    long currentTime = DateTimeUtil.GetUnixTime();
                    // endTime is divided by 1000 to match GetUnixTime: an end of 10,500,000 and a
                    // current time of 10,000 leave 500, and ended events clamp to 0.
                    long endTimeInSeconds = Event.endTime / 1000;
                    timeRemaining = Math.Max(0, endTimeInSeconds - currentTime);
                }
                return timeRemaining;
            }
        }

        public bool Claimed { 
            get { return claimed; } 
            set { claimed = value; } 
        }

        #endregion


        #region Constructor


        public PVPEventHandler()
        {
            // Level-ups push a score update, level transitions poll the server, and both avatar
            // events try to claim pending intermediate rewards.
            GlobalState.EventService.Persistent.AddEventHandler<Analytics.Events.LevelUpEvent>(SendTaskUpdate);
            GlobalState.EventService.Persistent.AddEventHandler<TransitionToLevelEvent>(PollForUpdate);
            GlobalState.EventService.Persistent.AddEventHandler<AvatarDoneMovingEvent>(ClaimIntermediateRewards);
            GlobalState.EventService.Persistent.AddEventHandler<MovePlayerAvatarEvent>(ClaimIntermediateRewards);
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }


        #endregion


        #region Public


        /// <summary>
        /// Use updated score to get updated group data
        /// </summary>
        public void UpdateScore()
        {
            // The error handler is empty, so a failed request leaves the previous group data in
            // place.
            if (Enabled) {
                cachedPVPResponse = GS.Api.pvp.updateScore(EventID, Update, (APIError obj) => {
                });
            }
        }

        public void ClaimIntermediateRewards()
        {
            // Claims every pending reward, announces it, then clears the list, so the second
            // avatar event or a repeat does nothing until a later group reply brings new rewards.
            if (Enabled && HasIntermediateRewards) {
                foreach (RewardInfo reward in intermediateRewards) {
                    reward.Claim();
                }

                GlobalState.EventService.Dispatch(new ClaimedIntermediateRewardEvent());
                intermediateRewards = null;
            }
        }

        /// <summary>
        /// Claims the final reward with a server call
        /// </summary>
        /// <param name="claimed">Invoked with <c>true</c> once the reward was claimed.</param>
        public void ClaimFinalReward(Action<bool> claimed) {
            if (Enabled) {
                ShowPortrait = true;
                Action<IDictionary<string, object>> successDelegate = (IDictionary<string, object> data) => {
                    Update(data);
                    // On success the reward is looked up in the refreshed group's final rewards
                    // under the player's key.
                    Group.finalRewards[UserID].Claim();
                    claimed.Invoke(true);
                };

                Action<APIError> errorDelegate = (APIError error) => {
                    // On failure the reward comes from the event's table by place instead:
                    // position 1 claims finalRewards[0], position 3 claims finalRewards[2]. The
                    // same follow-up as an acknowledged reward in Update then runs locally, and
                    // the callback still receives true.
                    int index = (int)GlobalState.PVPService.User.Position - 1;
                    // Claim the event's reward for the user's position locally
                    Event.finalRewards[index].Claim();
                    GlobalState.User.pvp.claimedFinalReward = true;
                    GlobalState.EventService.Dispatch(new ClaimedFinalRewardEvent());
                    SendTaskUpdate();
                    GetEvents();
                    LogAPIError(error);
                    claimed.Invoke(true);
                };

                GS.Api.pvp.claimReward(EventID, successDelegate, errorDelegate);

            }
        }

        public Sprite GetPVPPortrait(User user)
        {
            Sprite portrait = null;
            // Yields null when PVP is disabled, the user isn't in the current group, or no
            // portrait has been assigned to that user's key.
            if (Enabled && userIDMap.ContainsKey(user) && portraits.ContainsKey(userIDMap[user])) {
                portrait = portraits[userIDMap[user]];
            }
            return portrait;
        }


        #endregion


        #region Private



        private void OnGSInitialized()
        {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);

            // The list loads asynchronously; group replies handled before it arrives assign no
            // portraits, and those users get one on a later Update.
            GlobalState.AssetService.LoadAssetAsync<PortraitList>(PORTRAIT_LIST, (PortraitList portraitList) => { this.portraitList = portraitList; });

            GetEvents();
        }      

        private void GetEvents()
        {
            // On failure the cached event reply is replayed only if its events map has at least
            // one key; a cache that can't be read that way is ignored.
            cachedPVPEventResponse = GS.Api.pvp.getEvents(OnGetEventsSuccess, (APIError error) => {
                LogAPIError(error);
                if (cachedPVPEventResponse != null) {
                    try {
                        var data = cachedPVPEventResponse as IDictionary<string, object>;
                        var events = data["events"] as IDictionary<string, object>;
                        if (events.Keys.Count > 0) {
                            OnGetEventsSuccess(cachedPVPEventResponse);
                        }
                    } catch (Exception) {
                    }
                }
            });
        }

        private void OnGetEventsSuccess(IDictionary<string, object> data)
        {
            // Leave out tournament events
            var events = (Dictionary<string, object>)data["events"];
            Dictionary<string, object> evt;

            Dictionary<string, object> nonTournamentEvents = new Dictionary<string, object>();
            Dictionary<string, object> filteredResponse = new Dictionary<string, object>();
            foreach (var i in events) {
                evt = (Dictionary<string, object>)i.Value;
                // Events without a type key count as non-tournament and are kept.
                if (!evt.ContainsKey("type") || (string)evt["type"] != "tournament") {
                    nonTournamentEvents.Add(i.Key, i.Value);
                } 
            }
            filteredResponse.Add("events", nonTournamentEvents);

            latestEventResponse = SerializeUtil.FromGenericObject<PVPEventResponse>(filteredResponse);

            // A new event is chosen only when the player has claimed the current event's final
            // reward or the stored event ID is no longer offered.
            if ((GlobalState.User.pvp.claimedFinalReward || !Events.ContainsKey(GlobalState.User.pvp.eventID))) {
                GlobalState.User.pvp.ResetData();
                claimed = false;

                // Iterate over all events 
                if (Events.Keys.Count > 0) {
                    var currentSessionMaxLevel = GlobalState.User.maxLevel;
                    var currentTimeInMinutes = DateTimeUtil.GetUnixTimeInMilliseconds();
                    foreach (var pvpEvent in Events) {
                        Event pe = pvpEvent.Value;
                        // A zero endAssignmentTime falls back to endTime, and the cutoff is
                        // compared against the current Unix time in milliseconds. The first event
                        // passing the level, time and download checks is taken.
                        long endAssignmentEventTime = pe.endAssignmentTime == default(long) ? pe.endTime : pe.endAssignmentTime;
                        var assetsToLoad = new string[] { "event_intro_caldevanKart_bg" };
                        var assetsAreReady = DLCAssetsHelper.VerifyDownloadedAssets(assetsToLoad);
                        if (pe.minLevel <= currentSessionMaxLevel && endAssignmentEventTime > currentTimeInMinutes && assetsAreReady){
                            // Event is still running
                            NewlyEnrolled = true;
                            
                            // A new player's maxLevel is stored, so the server starts the race from it.
                            if (currentSessionMaxLevel == 1)
                                GlobalState.User.maxLevel = 1;
                            GlobalState.User.pvp.SetData(pvpEvent.Key);
                            // The notice and intro popup are raised at once only on the Map scene
                            // with group data already present; otherwise NewlyEnrolled is what
                            // PVPEnrollmentTrigger reads later.
                            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map" && Enabled) {
                                GlobalState.EventService.Dispatch(new NewPVPEventAddedEvent());
                                GlobalState.User.newPVPEvent = true;
                                PopupHelper.Enqueue(PopupType.PVPIntro);
                            }
                            break;
                        }
                    }
                }
            }

            // Call getGroup to update positions within Rank 
            if (!string.IsNullOrEmpty(EventID)) {
                // A successful group fetch is followed by a score update; a failed one replays the
                // cached group reply.
                cachedPVPResponse = GS.Api.pvp.getGroup(EventID, (IDictionary<string, object> responseData) => {
                    Update(responseData);
                    UpdateScore();
                }, UseCached);
            } else {
                // With no event ID all group state is dropped, which also makes Enabled false.
                positions = null;
                cachedPVPResponse = null;
                cachedPVPEventResponse = null;
                latestPVPResponse = null;
                portraits.Clear();
                userIDMap.Clear();
            }
        }

        private void Update(IDictionary<string, object> data)
        {
            latestPVPResponse = SerializeUtil.FromGenericObject<PVPResponse>(data);
            if (Group != null) {
                // The user map is rebuilt for each reply, while portraits already assigned to a
                // user ID are kept.
                userIDMap.Clear();
                FBService fbService = GlobalState.Instance.Services.Get<FBService>();
                foreach (KeyValuePair<string, User> entry in Group.users) {
                    string userID = entry.Key;
                    User user = entry.Value;
                    userIDMap[user] = userID;
                    if (!portraits.ContainsKey(userID) && portraitList != null) {
                        portraits[userID] = portraitList.Next();
                        if (userID.StartsWith(SOCIAL_PREFIX)) {
                            // Portrait for social friends
                            string socialID = userID.Substring(SOCIAL_PREFIX.Length, userID.Length - SOCIAL_PREFIX.Length);
                            fbService.DownloadPictureForFriend(socialID, SetSocialPortrait);
                        }
                    }
                }

                // The local player's 0.5 bonus only affects sorting, so ties go their way: at 12
                // progress each, the player's 12.5 ranks above the other member's 12.
                positions = Group.users.Values
                    .OrderByDescending(user => user.Progress + (userIDMap[user] == UserID ? 0.5f : 0))
                    .ToList();
                // The badge, catch-up and enrollment components wait for this event before reading
                // PVP data.
                GlobalState.EventService.Dispatch(new GroupAssignedEvent());
            }

            // A missing or empty rewards list leaves earlier pending rewards untouched.
            if (latestPVPResponse != null && latestPVPResponse.rewards != null && latestPVPResponse.rewards.Count > 0) {
                intermediateRewards = latestPVPResponse.rewards;
            }

            // Acted on once: the replies that follow carry the acknowledgment too.
            if (latestPVPResponse.ackedAt != default(long) && !GlobalState.User.pvp.claimedFinalReward) {
                GlobalState.User.pvp.claimedFinalReward = true;
                GlobalState.EventService.Dispatch(new ClaimedFinalRewardEvent());
                SendTaskUpdate();
                GetEvents();
            }
        }

        private void UseCached(APIError error)
        {
            // Without a cached reply only the error is logged.
            if (cachedPVPResponse != null) {
                Update(cachedPVPResponse);
            }
            LogAPIError(error);
        }

        private void LogAPIError(APIError error)
        {
            var logger = GlobalState.GetLogger(GetType());
            logger.Info("LogAPIError: {0}", error);
        }

        private void PollForUpdate()
        {
            if (!Enabled) {
                GetEvents();
            } else {
                UpdateScore();
            }
        }

        private void SetSocialPortrait(string socialID, Texture texture)
        {
            // A null texture keeps the placeholder portrait.
            if (texture != null) {
                string userID = SOCIAL_PREFIX + socialID;
                Rect rect = new Rect(0f, 0f, texture.width, texture.height);
                // The sprite covers the whole texture, with a centred pivot and 100 pixels per
                // unit.
                portraits[userID] = Sprite.Create((Texture2D)texture, rect, new Vector2(0.5f, 0.5f), 100f);
            }
        }

        private void SendTaskUpdate()
        {
            // On success it also reports PVP task progress; on failure the cached group reply is
            // replayed.
            cachedPVPResponse = GS.Api.pvp.updateScore(EventID, data => {
                Update(data);
                TaskProgressEvent taskProgress = new TaskProgressEvent(string.Empty, TaskType.PVP);
                GlobalState.EventService.Dispatch(taskProgress);
            }, UseCached);
        }


        /// <summary>
        /// Asks the server to claim the event's reward and updates the group data, then invokes the given action
        /// </summary>
        public void FinalizeEvent(Action action){
            var successDelegate = new Action<IDictionary<string, object>>((IDictionary<string, object> data) => {
                Update(data);
            });

            var errorDelegate = new Action<APIError>((APIError error) => {
                // Set this Flag locally to not repeat call on claim.
                GlobalState.User.pvp.claimedFinalReward = true;
                GlobalState.EventService.Dispatch(new ClaimedFinalRewardEvent());
                SendTaskUpdate();
                GetEvents();
                LogAPIError(error);
            });

            GS.Api.pvp.claimReward(GlobalState.PVPService.EventID, successDelegate, errorDelegate);

            // The action runs as soon as claimReward returns, whether or not either delegate has
            // run yet.
            action.Invoke();
        }


        #endregion
    }
}
