/*
 * Tracks the player's daily challenge tournament. It fetches events, enrolls the player in the
 * first eligible one, loads the group leaderboard, keeps per-level rankings and portraits, counts
 * birds rescued during a play, sends scores and claims final rewards. After GS initializes, it
 * loads an offline portrait list and requests events. OnGetEventsSuccess keeps only tournament
 * entries, and CheckLastestEventsResponse picks an event and requests its group, whose data passes
 * through Update into userIDMap, portraits and the sorted positions. During a play,
 * OnGoalIncrement raises the local score and re-ranks the player, and OnLevelCompleted saves
 * progress, sends the score and starts the cooldown.
 */
using PVP;
using Service;
using System;
using System.Collections;
using System.Collections.Generic;
using UI.Popup;
using UnityEngine;
using gs;
using UnityEngine.SceneManagement;

namespace DailyChallenge
{
	public sealed class DailyChallengeEventHandler : DailyChallengeService, SharedService
	{

		//constants
		private const string SOCIAL_PREFIX = "fb";
		/// <summary>
		/// Levels are keyed "1" to "3" in score dictionaries but indexed 0 to 2 in positions, hence
		/// the frequent +1 and -1.
		/// </summary>
		private const int NUMBER_OF_LEVELS = 3;
		private const string LEVEL_BACKGROUND_ASSET_PATH = "dailychallenge_";
		private const string PORTRAIT_LIST = "PVPPortraitList";

		//dictionary to hold fetched sprites
		private readonly Dictionary<string, Sprite> portraits = new Dictionary<string, Sprite>();
		
		//position list of user per level
		private List<List<DailyChallengeUser>> positions;

		//cached responses
		private IDictionary<string, object> cachedResponse;
		/// <summary>
		/// Holds the value returned by getEvents; the failure callback replays it when it contains
		/// at least one event.
		/// </summary>
		private IDictionary<string, object> cachedEventResponse;

		//offline portrait list
		private PortraitList offlinePortraitList;

		//dictionary to provide lookup for user keys
		private Dictionary<DailyChallengeUser, string> userIDMap = new Dictionary<DailyChallengeUser, string>();
		
		//current daily challenge task response
		private DailyChallengeResponse latestResponse;

		/// <summary>
		/// Events keyed by event ID, already filtered to tournament entries; null until a fetch
		/// succeeds or a cached response is replayed.
		/// </summary>
		private DailyChallengeEventResponse latestEventResponse;

		//claim flag
		private bool claimed;

		private bool eventPopupShowed = false;

		//flag whether is playing daily challenge event stage
		private bool isPlayingDailyChallenge;

		//current daily challenge level (1-3) 0 represents not in a stage
		private int currentLevel;

		//last played daily challenge level
		private int lastLevelPlayed;

		//yellow birds count in current play
		private int birdsRescuedThisPlay;

		//yellow birds count in previous play
		private int birdsRescuedOnPreviousPlay = -1;

		//if player gain new highscore in the play
		private bool newHighscore;

		//cooldown flag
		private bool isOnCooldown;

		//flag whether player quit without finishing the stage
		private bool isQuitting;

		//flag whether player failed the contest this section
		private bool hasAlreadyLost;

		//flags to activate the ending popup
		private bool eventEnded;
		private bool showEventPopup;

		//flag whether event progress has been updated
		private bool progressUpdated;

		//constructor
		public DailyChallengeEventHandler() : base()
		{
			// Handlers are registered at construction, and the GS initialization handler triggers
			// the first event fetch.
			GlobalState.EventService.Persistent.AddEventHandler<LevelLoadedEvent>(OnLevelLoaded);
			GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
			GlobalState.EventService.Persistent.AddEventHandler<Analytics.Events.RoundEndEvent>(CheckLastestEventsResponse);
		}

		/* public APIs **********************************************/

		public bool NewlyEnrolled { get; set; }

		public List<List<DailyChallengeUser>> Positions { get { return positions; } }

		public string EventID { get { return GlobalState.User.dailyChallengeAuxHandler.currentEventID; } }

		public DailyChallengeEvent Event
		{
			// The dictionary indexer throws if the stored current event ID is not among the
			// fetched events.
			get { return !Enabled ? null : Events[this.EventID]; }
		}

		public bool Enabled
		{
			// Needs both the event list and a group response; Group stays null until a group
			// response has passed through Update.
			get { return Events != null && Group != null; }
		}

		public DailyChallengeUser User
		{
			get
			{
				// Looks up the player by UserID and falls back to the client ID key; the indexer
				// throws if neither key is in the group.
				DailyChallengeUser user = null;
				if (this.Group != null)
				{
					if (this.Group.users.ContainsKey(this.UserID))
						user = this.Group.users[this.UserID];
					else
						user = this.Group.users[GS.Api.ClientId];
				}
				return user;
			}
		}

		public DailyChallengeGroup Group
		{
			get { return latestResponse == null ? null : latestResponse.group; }
		}

		public bool EventPopupShowed
		{
			get { return eventPopupShowed; }
			set { eventPopupShowed = value; }
		}

		public Dictionary<string, DailyChallengeEvent> Events
		{
			get { return latestEventResponse == null ? null : latestEventResponse.events; }
		}

		private string UserID
		{
			get
			{
				// With a group, the social ID is used only if the group has it as a key; without a
				// group, a non-empty social ID always wins.
				if (this.Group != null && !String.IsNullOrEmpty(GS.Api.SocialId))
					return this.Group.users.ContainsKey(GS.Api.SocialId) ? GS.Api.SocialId : GS.Api.ClientId;
				else
					return (string.IsNullOrEmpty(GS.Api.SocialId) ? GS.Api.ClientId : GS.Api.SocialId);
			}
		}		

		public long TimeRemaining
		{
			get
			{
				long retVal = 0;
				
				if (this.Event != null)
				{
					long currentTime = Util.DateTimeUtil.GetUnixTime();
					// endTime is in milliseconds and is divided by 1000 to compare with the
					// seconds clock; for example, endTime 90,000 and a time of 30 give 60 seconds,
					// and a past end gives 0.
					long endTime = this.Event.endTime / 1000;

					retVal = System.Math.Max(0, endTime - currentTime);
				}

				return retVal;
			}
		}

		public bool Claimed
		{
			get { return claimed; }
			set { claimed = value; }
		}

		public bool IsPlayingDailyChallenge
		{
			get { return isPlayingDailyChallenge; }
			set { isPlayingDailyChallenge = value; }
		}

		public int CurrentLevel
		{
			get { return currentLevel; }
			set { currentLevel = value; }
		}

		public int LastLevelPlayed
		{
			get { return lastLevelPlayed; }
			set { lastLevelPlayed = value; }
		}

		public int BirdsRescuedThisPlay
		{
			get { return birdsRescuedThisPlay; }
			set { birdsRescuedThisPlay = value; }
		}

		public int BirdsRescuedOnPreviousPlay
		{
			get { return birdsRescuedOnPreviousPlay; }
			set { birdsRescuedOnPreviousPlay = value; }
		}

		public bool NewHighscore
		{
			get { return newHighscore; }
			set { newHighscore = value; }
		}

		public bool IsOnCooldown
		{
			// Read from saved state, not from the isOnCooldown field: any positive end time counts
			// until OnCooldownComplete sets it to 0.
			get { return GlobalState.User.dailyChallengeHandler.current.cooldownEndsAt > 0; }
		}

		public bool IsQuitting
		{
			get { return isQuitting; }
			set { isQuitting = value; }
		}

		public bool HasAlreadyLost
		{
			get { return hasAlreadyLost; }
			set { hasAlreadyLost = value; }
		}

		public bool EventEnded
		{
			get { return eventEnded; }
			set { eventEnded = value; }
		}

		public bool ShowEventPopup
		{
			get { return showEventPopup; }
			set { showEventPopup = value; }
		}

		public bool ProgressUpdated
		{
			get { return progressUpdated; }
			set { progressUpdated = value; }
		}

		/// <summary>
		/// Maximum number of levels played during the daily event.
		/// </summary>
		public int NumberOfLevels()
		{
			return NUMBER_OF_LEVELS;
		}
		
		public void ClaimFinalReward()
		{
			if (!Enabled)
				return;

			// On success, rewards are claimed only if a level lists a non-empty reward for this
			// player. The event is then marked claimed and its ID moves from current to previous,
			// so CheckLastestEventsResponse will choose a new event.
			Action<IDictionary<string, object>> success = delegate(IDictionary<string, object> data)
			{
				if (HasWonAnyPrize())
				{
					foreach (DailyChallengeRewardInfo rewardInfo in this.Group.finalRewards[UserID].levels.Values)
					{
						rewardInfo.Claim();
					}
				}

				GlobalState.User.dailyChallengeHandler.current.claimedFinalReward = true;
				GlobalState.User.dailyChallengeAuxHandler.previousEventID = GlobalState.User.dailyChallengeAuxHandler.currentEventID;
				GlobalState.User.dailyChallengeAuxHandler.currentEventID = string.Empty;

				GlobalState.EventService.Dispatch<DailyChallengeRewardsClaimedEvent>(new DailyChallengeRewardsClaimedEvent(true));
			};


			Action<APIError> failure = delegate(APIError error)
			{
				GlobalState.EventService.Dispatch<DailyChallengeRewardsClaimedEvent>(new DailyChallengeRewardsClaimedEvent(false));
				LogAPIError(error);
			};

			// Play state is cleared before the request, so it stays cleared even if the
			// acknowledgement fails.
			IsPlayingDailyChallenge = false;

			GS.Api.pvp.ackReward(this.EventID, success, failure);
		}

		public void CalculateFinalRewards()
		{
			if (!Enabled)
				return;

			// The reward calculation comes back as group data, so Update refreshes finalRewards,
			// which HasWonAnyPrize, RewardsWon and RewardsChecked read.
			Action<IDictionary<string, object>> success = delegate(IDictionary<string, object> data)
			{
				Update(data);
				GlobalState.EventService.Dispatch<DailyChallengeRewardsCheckedEvent>(new DailyChallengeRewardsCheckedEvent(true));
			};


			Action<APIError> failure = delegate (APIError error)
			{				
				LogAPIError(error);
				GlobalState.EventService.Dispatch<DailyChallengeRewardsCheckedEvent>(new DailyChallengeRewardsCheckedEvent(false));
			};

			GS.Api.pvp.calculateReward(this.EventID, success, failure);
		}

		public Sprite GetPortrait(DailyChallengeUser user)
		{
			Sprite portrait = null;

			// Returns null when disabled, when the user is unknown, or when no portrait has been
			// assigned yet; an assigned portrait can still be the offline placeholder.
			if (Enabled && userIDMap.ContainsKey(user) && portraits.ContainsKey(userIDMap[user]))
			{
				portrait = portraits[userIDMap[user]];
			}

			return portrait;
		}

		private void OnOfflinePortraitListLoaded(PortraitList portraitList)
		{
			offlinePortraitList = portraitList;
		}

		private void OnGSInitialized()
		{
			GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);
			// The portrait list loads asynchronously; any group processed by Update before it
			// arrives gets no portraits.
			GlobalState.AssetService.LoadAssetAsync<PortraitList>(PORTRAIT_LIST, OnOfflinePortraitListLoaded);
			GetEvents();
		}

		private void OnEventEnded()
		{
			GlobalState.EventService.RemoveEventHandler<DailyChallengeEventEndedEvent>(OnEventEnded);

			// Sums the saved scores of levels "1" to "3" for the current event; for example, 4, 0
			// and 7 give 11.
			long lastEventScore = 0;
			for (int i = 0; i < NumberOfLevels(); i++)
				lastEventScore += GlobalState.User.dailyChallengeHandler.GetLevelScore(GlobalState.User.dailyChallengeAuxHandler.currentEventID, (i + 1).ToString());

			GlobalState.User.dailyChallengeHandler.current.lastEventScore = lastEventScore;
			
			if (!GlobalState.User.dailyChallengeHandler.current.claimedFinalReward) {
				EventEnded = true;

				// If a popup is showing, only an open daily challenge popup is told; otherwise a
				// popup is queued only when the player has played this event.
				if (GlobalState.PopupService.Showing)
				{
					if (GlobalState.PopupService.CurrentPopup != null && GlobalState.PopupService.CurrentPopup.Config.Type == PopupType.DailyChallengeEvent)
					{
						(GlobalState.PopupService.CurrentPopup as DailyChallengeEventPopup).OnEventEnded();
					}
				}
				else if (GlobalState.User.dailyChallengeHandler.current.hasPlayed)
				{
					GlobalState.PopupService.EnqueueIfNotExist(new GenericPopupConfig { Type = PopupType.DailyChallengeEvent });

				}
			}
		}

		private void GetEvents()
		{
			// The returned dictionary is kept so that a failed fetch can reuse it; a cached value
			// in an unexpected shape is silently ignored.
			cachedEventResponse = GS.Api.pvp.getEvents(OnGetEventsSuccess, delegate (APIError error)
			{
				LogAPIError(error);
				if (cachedEventResponse != null)
				{
					{
						try {
							IDictionary<string, object> data = (IDictionary<string, object>)cachedEventResponse;
							IDictionary<string, object> events = data["events"] as IDictionary<string, object>;
							if (events.Keys.Count > 0) {
								OnGetEventsSuccess(cachedEventResponse);
							}
						} catch (Exception) { 
							
						}
					};

				}
			});

		}
		
		private void OnGetEventsSuccess(IDictionary<string, object> data)
		{
			// Only entries whose "type" is "tournament" are kept, and they are rebuilt under an
			// "events" key so they deserialize in the same shape.
			Dictionary<string, object> events = (Dictionary<string, object>)data["events"];
			Dictionary<string, object> tournament;
			Dictionary<string, object> newEvents = new Dictionary<string, object>();
			Dictionary<string, object> newData = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> item in events)
			{
				tournament = (Dictionary<string, object>)item.Value;
				if (tournament.ContainsKey("type") && (string)tournament["type"] == "tournament")
					newEvents.Add(item.Key, item.Value);
			}

			newData.Add("events", newEvents);
			latestEventResponse = Util.SerializeUtil.FromGenericObject<DailyChallengeEventResponse>(newData);
			// Each successful fetch goes straight on to enrollment and the group request.
			CheckLastestEventsResponse();
		}

		public void CheckLastestEventsResponse()
		{
			UserStateService User = GlobalState.User;

			if (Events == null) return;
			// Nothing proceeds until every listed asset bundle is downloaded, so enrollment waits
			// for the bundles.
			string[] assetBundleList = { "header_dailychallenge_brb", "header_dailychallenge_intro", "header_dailychallenge_oom", "header_dailychallenge_pre_level", "DailyChallenge_bg" };
			if (!DLCAssetsHelper.VerifyDownloadedAssets(assetBundleList)) return;

			// A new event is chosen when the stored ID is missing from the current events or the
			// current event's final reward is already claimed.
			if (!Events.ContainsKey(this.EventID) || (null != User.dailyChallengeHandler.current && User.dailyChallengeHandler.current.claimedFinalReward))
			{
				// Set new daily challenge event
				GlobalState.User.dailyChallengeAuxHandler.currentEventID = string.Empty;
				claimed = false;

				if(Events.Keys.Count > 0)
                {
					long unlockedLvl = GlobalState.User.maxLevel;
					long crrTime = Util.DateTimeUtil.GetUnixTimeInMilliseconds();
					foreach (KeyValuePair<string, DailyChallengeEvent> pair in Events)
					{
						DailyChallengeEvent dailyChallengeEvent = pair.Value;
						// Assignment closes at endAssignmentTime, or at endTime when that is 0.
						// For example, minLevel 20 with a player max level of 25 and a close time
						// later than now in milliseconds is a match.
						long endTime = dailyChallengeEvent.endAssignmentTime == 0 ?
								dailyChallengeEvent.endTime : dailyChallengeEvent.endAssignmentTime;
					
						// The first match in dictionary enumeration order is taken, and the loop
						// then breaks.
						if(dailyChallengeEvent.minLevel <= unlockedLvl && endTime > crrTime)
                        {
							// we have a match
							NewlyEnrolled = true;
							User.dailyChallengeHandler.SetData(pair.Key);
							User.dailyChallengeAuxHandler.currentEventID = pair.Key;
							if (string.IsNullOrEmpty(User.dailyChallengeAuxHandler.previousEventID))
							{
								User.dailyChallengeAuxHandler.previousEventID = string.Empty;
							}

							// The new-event notice is sent only on the scene named "Map" and only
							// when Enabled, which needs a group response already held.
							if (SceneManager.GetActiveScene().name == "Map")
							{
								if (Enabled)
								{
									GlobalState.EventService.Dispatch(new DailyChallengeNewEventAddedEvent());
									GlobalState.User.newDailyChallengeEvent = true;
								}
							}

							break;
						}
					}
				}
			}

			if (!string.IsNullOrEmpty(this.EventID))
			{
				// The group is requested only while no cached response exists; the else branch
				// below clears that cache when no event is active.
				if (cachedResponse == null)
				{
					cachedResponse = GS.Api.pvp.getGroup(this.EventID, delegate (IDictionary<string, object> responseData)
					{
                        // The end-of-event handler is registered on every successful group
                        // response.
                        GlobalState.EventService.Persistent.AddEventHandler<DailyChallengeEventEndedEvent>(OnEventEnded);
                        Update(responseData);
					}, UseCached);
				}
			}
			else
			{
				// With no active event, all group state is dropped, so Group becomes null and
				// Enabled becomes false.
				positions = null;
				cachedResponse = null;
				cachedEventResponse = null;
				latestResponse = null;
				this.portraits.Clear();
				this.userIDMap.Clear();
			}
		}

		private void Update(IDictionary<string, object> data)
		{
			latestResponse = Util.SerializeUtil.FromGenericObject<DailyChallengeResponse>(data);

			if (this.Group != null)
			{
				// Rebuilt from the group so each user object maps back to its key for score and
				// portrait lookups.
				this.userIDMap.Clear();

				FBService facebookService = Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<FBService>();

				foreach (KeyValuePair<string, DailyChallengeUser> item in this.Group.users) {
					string userKey = item.Key;
					DailyChallengeUser member = item.Value;

					this.userIDMap[member] = userKey;

					//update portrait
                    if (!portraits.ContainsKey(userKey) && offlinePortraitList != null)
                    {
                        // Each new key gets the next offline portrait. A key starting with "fb"
                        // also requests a picture for the rest of the key; for example, "fb123"
                        // requests "123", and SetSocialPortrait later replaces the placeholder.
                        portraits[userKey] = offlinePortraitList.Next();
                        if (userKey.StartsWith(SOCIAL_PREFIX))
                        {
                            string socialID = userKey.Substring(2, userKey.Length - 2);
                            facebookService.DownloadPictureForFriend(socialID, SetSocialPortrait);
                        }

                    }
					
				}
				
				// Rankings are rebuilt from scratch: one list per level, filled by inserting each
				// user in score order.
				this.positions = new List<List<DailyChallengeUser>>();
				for (int i = 0; i < this.NumberOfLevels(); i++)
				{
					this.positions.Add(new List<DailyChallengeUser>());
					foreach (DailyChallengeUser member in this.Group.users.Values)
					{
						this.InsertOrdered(member, i);
					}
				}

				GlobalState.EventService.Dispatch(new DailyChallengeGroupAssignedEvent());
			}

			// If the server reports an acknowledgement while local state says unclaimed, the
			// reward is marked claimed, the current score is sent and events are fetched again so
			// a new event can be chosen.
			if (latestResponse.ackedAt != 0 && !GlobalState.User.dailyChallengeHandler.current.claimedFinalReward)
			{
				GlobalState.User.dailyChallengeHandler.current.claimedFinalReward = true;

				GlobalState.EventService.Dispatch(new DailyChallengeRewardsClaimedEvent(true));

				this.SendTaskUpdate(this.CurrentLevel);
				GetEvents();
			}
		}

		private void InsertOrdered(DailyChallengeUser dailyChallengeUser, int levelIndex)
		{
			List<DailyChallengeUser> ranking = this.Positions[levelIndex];

			int count = ranking.Count;
			// Defaults to the end, so a user who beats nobody already placed goes last.
			int i = count;

			IDictionary<string, DailyChallengeLevelScore> levelMap = this.Group.levelScores[(levelIndex + 1).ToString()];
			for (int j = 0; j < count; j++)
			{
				// The player is placed ahead of the first user with an equal score, so ties rank
				// the player higher; other users go after equal scores.
				if (dailyChallengeUser == this.User)
				{
					if (levelMap[userIDMap[dailyChallengeUser]].score == levelMap[userIDMap[ranking[j]]].score)
					{
						i = j;
						break;
					}
				}

				// For example, with ranked scores [9, 5, 5], another user scoring 5 lands at index
				// 3, while the player scoring 5 lands at index 1.
				if (levelMap[userIDMap[dailyChallengeUser]].score > levelMap[userIDMap[ranking[j]]].score)
				{
					i = j;
					break;
				}
			}

			ranking.Insert(i, dailyChallengeUser);
		}

		private void UseCached(APIError error)
		{		
			// On a failed request, the last stored response is replayed through Update before the
			// error is logged.
			if (cachedResponse != null)
			{
				Update(cachedResponse);
			}
			
			LogAPIError(error);
		}

		private void LogAPIError(APIError error)
		{
			GlobalState.GetLogger(this.GetType()).Info("LogAPIError: {0}", error);
		}

		private void SetSocialPortrait(string socialID, Texture texture)
		{
			if (texture != null)
			{
				// Rebuilds the "fb"-prefixed key used in Update; a null texture leaves the offline
				// placeholder in place.
				string userID = SOCIAL_PREFIX + socialID;
				
                Rect rect = new Rect(0, 0, texture.width, texture.height);

                // The texture is cast to Texture2D and turned into a sprite with a centred pivot
                // at 100 pixels per unit.
                portraits[userID] = Sprite.Create((Texture2D)texture, rect, new Vector2(0.5f, 0.5f), 100f);
			}
		}

		/* call backs ************************************************/

		private void OnLevelLoaded(LevelLoadedEvent levelLoadedEvent)
		{			
			// Goal and completion handlers are added only when a daily challenge level loads.
			if (IsPlayingDailyChallenge)
			{
				GlobalState.EventService.Persistent.AddEventHandler<GoalIncrementEvent>(OnGoalIncrement);
				GlobalState.EventService.Persistent.AddEventHandler<DailyChallengeLevelCompleteEvent>(OnLevelCompleted);
			}
		}

		private void OnGoalIncrement(GoalIncrementEvent goalIncrementEvent)
		{
			// The saved best is read before counting, so the score rises only while this play is
			// beyond it; for example, with a best of 5, birds 1 to 5 change nothing and the 6th
			// sets the best to 6.
			int levelScore = (int)GlobalState.User.dailyChallengeHandler.GetLevelScore(GlobalState.User.dailyChallengeAuxHandler.currentEventID, this.CurrentLevel.ToString());
			this.BirdsRescuedThisPlay++;

			if (this.BirdsRescuedThisPlay > levelScore) 
			{
				levelScore++;
				GlobalState.User.dailyChallengeHandler.SetLevelScore(GlobalState.User.dailyChallengeAuxHandler.currentEventID, this.CurrentLevel.ToString(), levelScore);
				// The group score rises in step so that the re-ranking below sees the new value.
				this.Group.levelScores[this.CurrentLevel.ToString()][this.UserID].score++;
				UpdatePositionInCurrentLevel();
				ProgressUpdated = true;
				this.NewHighscore = true;
			}
		}

		private void UpdatePositionInCurrentLevel()
		{
			// Removing and reinserting the player keeps the level's ranking sorted after the score
			// change.
			Positions[CurrentLevel - 1].Remove(User);
			InsertOrdered(User, CurrentLevel - 1);
		}

		private void OnLevelCompleted(DailyChallengeLevelCompleteEvent levelCompleteEvent)
		{
			GlobalState.EventService.RemoveEventHandler<GoalIncrementEvent>(OnGoalIncrement);
			GlobalState.EventService.RemoveEventHandler<DailyChallengeLevelCompleteEvent>(OnLevelCompleted);

            // levelFail is 1 if any bird was rescued and 0 otherwise. For example, level 2 with 3
            // birds gives max(3, saved max), capped at 3, so the next level unlocks only after a
            // rescue.
            int levelFail = Mathf.Clamp(BirdsRescuedThisPlay, 0, 1);
            long newMaxLevel = System.Math.Max(this.CurrentLevel + levelFail, GlobalState.User.dailyChallengeHandler.current.maxLevel);
            GlobalState.User.dailyChallengeHandler.current.maxLevel = System.Math.Min(newMaxLevel, this.NumberOfLevels());
			// First-play flags are indexed from 0, hence CurrentLevel - 1.
			GlobalState.User.dailyChallengeHandler.SetFirstPlay(GlobalState.User.dailyChallengeAuxHandler.currentEventID, this.CurrentLevel - 1, false);
			GlobalState.User.dailyChallengeHandler.current.hasPlayed = true;

			this.SendTaskUpdate(this.CurrentLevel);

			IsPlayingDailyChallenge = false;
			IsQuitting = false;
			// Must be read before CurrentLevel is reset to 0 on the next line.
			LastLevelPlayed = (this.CurrentLevel - 1);
			CurrentLevel = 0;
			BirdsRescuedOnPreviousPlay = this.BirdsRescuedThisPlay;
			BirdsRescuedThisPlay = 0;
			HasAlreadyLost = false;

			// playCooldown is added to a millisecond clock, so it is read as milliseconds; this
			// line needs Event to be non-null.
			GlobalState.User.dailyChallengeHandler.current.cooldownEndsAt = Util.DateTimeUtil.GetUnixTimeInMilliseconds() + this.Event.playCooldown;
		}

		public void OnCooldownComplete()
		{
			GlobalState.User.dailyChallengeHandler.current.cooldownEndsAt = 0;
		}

		public bool IsCurrentLevelFirstPlay()
		{
			return IsLevelFirstPlay(this.CurrentLevel - 1);
		}

		public int CurrentLevelTotalBirdsRescued(DailyChallengeUser user = null)
		{
			return TotalBirdsRescued(this.CurrentLevel - 1, user);
		}

		public int CurrentLevelTopBirdsRescued()
		{
			return TopBirdsRescued(this.CurrentLevel - 1);
		}

		public bool IsLevelFirstPlay(int levelIndex)
		{
			return GlobalState.User.dailyChallengeHandler.IsFirstPlay(GlobalState.User.dailyChallengeAuxHandler.currentEventID, levelIndex);
		}

		public int TotalBirdsRescued(int levelIndex, DailyChallengeUser user = null)
		{
			string level;
			level = (levelIndex + 1).ToString();

			int score = 0;			
			// The player's own score comes from saved local state, which OnGoalIncrement updates
			// during a play, rather than from the group data.
			if(user == null || user == this.User)
			{
				score = (int)GlobalState.User.dailyChallengeHandler.GetLevelScore(GlobalState.User.dailyChallengeAuxHandler.currentEventID, level);
			}
			else
			{				
				score = this.Group.levelScores[level][userIDMap[user]].score;
			}

			return score;
		}

		public int TopBirdsRescued(int levelIndex)
		{
			string level;
			level = (levelIndex + 1).ToString();

			// Takes the level's ranking leader and raises it to the local saved score when that is
			// higher; the ranking needs at least one user.
			int score = this.Group.levelScores[level][userIDMap[this.Positions[levelIndex][0]]].score;
			int localScore = (int)GlobalState.User.dailyChallengeHandler.GetLevelScore(GlobalState.User.dailyChallengeAuxHandler.currentEventID, level);
			if (score < localScore)
			{
				score = localScore;
			}

			return score;
		}

		public List<DailyChallengeUser> CurrentLevelPositions()
		{
			return this.Positions[this.CurrentLevel - 1];
		}

		public string LevelBackgroundAssetPath()
		{
			return LEVEL_BACKGROUND_ASSET_PATH;
		}

		public bool ShouldShowSlideout()
		{
			// True outside a daily challenge play, or during one only on the level's first play.
			return (!this.IsPlayingDailyChallenge || (this.IsPlayingDailyChallenge && this.IsCurrentLevelFirstPlay()));
		}

		public bool HasWonAnyPrize()
		{
			bool hasWon = false;
			if (this.RewardsChecked()){
				// A prize means at least one level's reward list is non-empty; with no result for
				// this player, the result is false.
				foreach (DailyChallengeRewardInfo rewardInfo in this.Group.finalRewards[this.UserID].levels.Values)
				{			
					if(rewardInfo.rewards.Count != 0)
					{
						hasWon = true;
						break;
					}
				}
			}

			return hasWon;
		}

		public Dictionary<string, DailyChallengeRewardInfo> RewardsWon()
		{
			Dictionary<string, DailyChallengeRewardInfo> rewardsWon = null;
			// Null until the group holds final rewards for this player.
			if (this.Group.finalRewards.ContainsKey(this.UserID))
			{
				rewardsWon = this.Group.finalRewards[this.UserID].levels;
			}

			return rewardsWon;
		}

		public bool RewardsChecked()
		{
			return this.Group.finalRewards.ContainsKey(this.UserID);
		}

		private void SendTaskUpdate(int levelId)
		{
			string eventID = this.EventID;
			// The returned value replaces cachedResponse, which UseCached replays if this request
			// fails.
			cachedResponse = GS.Api.pvp.updateScore(eventID, levelId, delegate (IDictionary<string, object> data)
			{
				// The event ID is captured at send time, so a response that arrives after the
				// event changed is dropped instead of overwriting the new group.
				if (eventID == this.EventID)
					Update(data);

			}, UseCached);
		}
	}

	public class DailyChallengeRewardsClaimedEvent : GameEvent
	{
		public bool success;

		/// <summary>
		/// Dispatched after a claim attempt and when Update sees a server acknowledgement; success
		/// is false only when the claim request fails.
		/// </summary>
		public DailyChallengeRewardsClaimedEvent(bool success)
		{
			this.success = success;
		}
	}

	public class DailyChallengeEventEndedEvent : GameEvent
	{

	}

	public class DailyChallengeGroupAssignedEvent : GameEvent
	{

	}

	public class DailyChallengeLevelCompleteEvent : GameEvent
	{

	}

	public class DailyChallengeNewEventAddedEvent : GameEvent
	{

	}

	public class DailyChallengeRewardsCheckedEvent : GameEvent
	{
		public bool success;

		public DailyChallengeRewardsCheckedEvent(bool success)
		{
			this.success = success;
		}
	}

	[Serializable]
	public class DailyChallengeEvent
	{
		public long minLevel;
		/// <summary>
		/// Milliseconds; TimeRemaining divides this value by 1000.
		/// </summary>
		public long endTime;
		/// <summary>
		/// Zero means assignment stays open until endTime.
		/// </summary>
		public long endAssignmentTime;
		public long playCooldown;
		public Dictionary<string, List<DailyChallengeRewardInfo.DailyChallengeReward>> finalRewards;
		public Dictionary<string, string> levels;
	}

	[Serializable]
	public class DailyChallengeEventResponse
	{
		public Dictionary<string, DailyChallengeEvent> events;
	}

	[Serializable]
	public class DailyChallengeFinalReward : DailyChallengeRewardInfo
	{
		public long ackedAt;
	}

	[Serializable]
	public class DailyChallengeFinalRewardInfo : DailyChallengeRewardInfo
	{
		public long to;
		public long from;
	}
}
