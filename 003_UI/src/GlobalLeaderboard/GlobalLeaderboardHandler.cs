/*
 * Tracks the player's place in the current global leaderboard event. The constructor waits for a
 * GS initialization event, then reads leaderboard events either at once or through an update
 * callback. ParseEvents keeps the saved event ID or adopts the first key containing "global-". The
 * first time an event is set, CheckForInicialization enables the handler, subscribes to level wins
 * and sends the user's entry. Wins copy maxLevel into globalLevels and resend the user, and
 * friend-list loads refetch both the friends and the top rankings. Results go into properties and
 * are announced through LeaderboardsLoadedEvent and LeaderboardsFriendsLoadedEvent.
 */
using System;
using System.Collections.Generic;
using gs;
using Leaderboard;
using Service;
using Social;
using UnityEngine;
using Util;

namespace GlobalLeaderboard
{
	public sealed class GlobalLeaderboardHandler : GlobalLeaderboardService, SharedService
	{
		const string EVENT_SUFFIX = "global-";
		const int LEADERBOARD_DEFAULT_SIZE = 50;
    	
		public GlobalLeaderboardHandler()
		{
			GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
		}
    
		public bool Enabled { get; private set; }

		public long TimeRemaining
		{
			get
			{
				long timeRemaining = 0;

				if (Event != null)
				{
					long currentUnixTime = DateTimeUtil.GetUnixTime();
					// endTime is divided by 1000 to match the Unix time used here; e.g. endTime
					// 90000 with a current time of 30 gives 60, and an ended event gives 0 rather
					// than a negative value.
					long eventEndTime = Event.endTime / 1000;
					timeRemaining = Math.Max(0, eventEndTime - currentUnixTime);
				}
        		
				return timeRemaining;
			}
		}
    
		public LeaderboardEvent Event { get; private set; }
    
		public LeaderboardData CurrentLeaderboardPositions { get; private set; }
    
		public LeaderboardData CurrentLeaderboardFriendsPositions { get; private set; }
    
		public LeaderboardUser User { get; private set; }
    
		private string UserID
		{
			// Falls back to the client ID when the social ID is null or empty; the same ID is
			// added to the friends query.
			get { return string.IsNullOrEmpty(GS.Api.SocialId) ? GS.Api.ClientId : GS.Api.SocialId; }
		}
    
		private string LeaderboardID
		{
			get { return GlobalState.User.globalLeaderboard.eventID; }
		}

		private void CheckForLeaderboards()
		{
			// If events aren't loaded yet or hold no leaderboards, ParseEvents is subscribed and
			// unsubscribes itself once it receives non-empty data.
			if (GlobalState.LeaderboardService.Events != null && GlobalState.LeaderboardService.Events.leaderboards.Keys.Count > 0)
				ParseEvents(GlobalState.LeaderboardService.Events);
			else
				GlobalState.LeaderboardService.OnUpdateEvents += ParseEvents;
		}
    
		private void UpdateScore(LeaderboardsWinLevelEvent ev)
		{
        	
			// Copied before the enabled check, so globalLevels follows maxLevel on every win.
			GlobalState.User.globalLevels = GlobalState.User.maxLevel;
			
			if (Enabled)
			{
				UpdateUser();
			}
		}

		private void UpdateUser(Action callback = null)
		{
			if (Event != null)
			{
				FBService fbService = SingletonBehaviour<GlobalState>.Instance.Services.Get<FBService>();

				// The reply replaces the top positions and sets User from it; the callback runs
				// even when the reply is null.
				GlobalState.LeaderboardService.UpdateUserInLeaderboard(LeaderboardID, data =>
				{
					CurrentLeaderboardPositions = data;

					if (CurrentLeaderboardPositions != null)
						User = CurrentLeaderboardPositions.user;

					if (callback != null)
						callback();
            
				});

				// Starts without waiting for the update reply above.
				if (fbService.LoggedIn)
					GetFriendsLeaderboard();
			}
		}

		private void CheckForInicialization()
		{
			// The Enabled guard keeps the win handler from being registered more than once.
			if (!Enabled && Event != null)
			{
				Enabled = true;
				GlobalState.EventService.Persistent.AddEventHandler<LeaderboardsWinLevelEvent>(UpdateScore);
				UpdateUser(() => GlobalState.EventService.Dispatch(new LeaderboardsLoadedEvent()));
			}
		}
    
		private void OnGSInitialized()
		{
			// Unregisters itself first, so this setup runs once per handler.
			GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);

			GlobalState.EventService.Persistent.AddEventHandler<GameFriendsLoadedEvent>(OnFBFriendsLoaded);

			if (GlobalState.User.globalLevels == 0)
				GlobalState.User.globalLevels = 0;

			CheckForLeaderboards();
		}

		private void OnFBFriendsLoaded(GameFriendsLoadedEvent gameEvent)
		{
			// Deferred through FrameUtil.AfterDelay; the friends fetch and the top-50 fetch then
			// run independently, each with its own event.
			FrameUtil.AfterDelay(1, () =>
			{
				GetFriendsLeaderboard();
            	
				GlobalState.LeaderboardService.FetchTopLeaderboard(LeaderboardID, data =>
				{
					CurrentLeaderboardPositions = data;
					GlobalState.EventService.Dispatch(new LeaderboardsLoadedEvent());
				}, LEADERBOARD_DEFAULT_SIZE);
        
			});
		}

		public void GetFriendsLeaderboard()
		{
			FBFriendService fbFriendService = SingletonBehaviour<GlobalState>.Instance.Services.Get<FBFriendService>();
			List<object> ids = new List<object>();
			
			foreach (KeyValuePair<string, FriendData> friend in fbFriendService.Friends)
			{
				// Friend keys get an "fb" prefix to form leaderboard IDs, e.g. key 123 becomes
				// fb123; the player's own ID is appended so they appear among friends.
				ids.Add("fb" + friend.Key);
			}
			
			ids.Add(UserID);
			
			GlobalState.LeaderboardService.FetchUsersLeaderboard(LeaderboardID, data =>
			{
				CurrentLeaderboardFriendsPositions = data;
				GlobalState.EventService.Dispatch(new LeaderboardsFriendsLoadedEvent());

			}, ids);
		}
    
		private void ParseEvents(LeaderboardEvents data)
		{
			if (data != null && data.leaderboards.Keys.Count > 0)
			{
				// Only non-empty data unsubscribes, so an empty update leaves the handler waiting
				// for the next one.
				GlobalState.LeaderboardService.OnUpdateEvents -= ParseEvents;

				// When the saved event ID is not among the current events, saved data is reset and
				// the first key containing "global-" in enumeration order is adopted; the empty
				// check below decides whether an event is set.
				if (!data.leaderboards.ContainsKey(LeaderboardID))
				{
					GlobalState.User.globalLeaderboard.ResetData();

					foreach (KeyValuePair<string, LeaderboardEvent> leaderboardEvent in data.leaderboards)
					{
						// Contains matches anywhere in the key, e.g. "weekly-global-3" qualifies.
						if (leaderboardEvent.Key.Contains(EVENT_SUFFIX))
						{
							GlobalState.User.globalLeaderboard.SetData(leaderboardEvent.Key);
							break;
						}
					}
				}

				if (!string.IsNullOrEmpty(LeaderboardID))
				{
					Event = data.leaderboards[LeaderboardID];
					CheckForInicialization();
				}
			}
		}
	}
}
