/*
 * Daily challenge state stored under "dailyChallenge", with one DailyChallengeData child for each
 * event ID. The indexer builds each child on first use and caches it. The child gets this
 * handler's state, and its changes go to this handler's listener callback. current chooses the
 * child by the aux handler's current event ID. The level helpers edit a collection and then assign
 * it back, so the setter runs.
 */
using System.Collections.Generic;
using gs;

namespace State
{
    public sealed class DailyChallengeState : StateHandler
    {
        public override string Key
        {
            get { return "dailyChallenge"; }
        }

        /// <summary>
        /// Children are added here by the indexer and never removed.
        /// </summary>
        Dictionary<string, DailyChallengeData> dcDataMap = new Dictionary<string, DailyChallengeData>();

        public DailyChallengeData this[string eventID]
        {
            get
            {
                if (!dcDataMap.ContainsKey(eventID))
                {
                    dcDataMap[eventID] = BuildLevelDataStateHandler(eventID, state);
                }
                
                return dcDataMap[eventID];
            }
        }

        public bool ContainsEvent(string eventId)
        {
            // Checks the stored state, not dcDataMap, so an event that was only indexed and never
            // written does not count.
            return (GS.Api.State[Key] as Dictionary<string, object>).ContainsKey(eventId);
        }
        
        public DailyChallengeData current
        {
            get
            {
                // Gives null when the current event ID has no stored entry.
                if ((GS.Api.State[Key] as Dictionary<string, object>).ContainsKey(GlobalState.User.dailyChallengeAuxHandler.currentEventID))
                {
                    return this[GlobalState.User.dailyChallengeAuxHandler.currentEventID];
                }
                return null;
            }
        }
        
        DailyChallengeData BuildLevelDataStateHandler(string eventID, IDictionary<string, object> topLevelState)
        {
            DailyChallengeData dcData = new DailyChallengeData();
            // Key is set before Initialize, so the child is tied to this event ID.
            dcData.Key = eventID;
            dcData.Initialize(topLevelState);
            dcData.AddListener(NotifyListenersCallback);
            return dcData;
        }

        public bool IsFirstPlay(string eventID, int levelIndex)
        {
            // levelIndex is 0-based, and an index outside the list throws
            // ArgumentOutOfRangeException.
            return (bool) this[eventID].firstPlayList[levelIndex];
        }

        public void SetFirstPlay(string eventID, int levelIndex, bool value)
        {
            List<object> firstPlayList = this[eventID].firstPlayList;
            firstPlayList[levelIndex] = value;
            // The edited list is assigned back so that SetValue records the change.
            this[eventID].firstPlayList = firstPlayList;
        }

        public long GetLevelScore(string eventID, string levelIndex)
        {
            // levelIndex is a string key such as "1". A missing key throws KeyNotFoundException,
            // and a stored value that is not a boxed long fails the cast.
            return (long) this[eventID].levelScores[levelIndex];
        }

        public void SetLevelScore(string eventID, string levelIndex, long value)
        {
            Dictionary<string, object> levelScores = this[eventID].levelScores;
            levelScores[levelIndex] = value;
            this[eventID].levelScores = levelScores;
        }

        public void SetData(string newEventID)
        {
            // The reset starts at level 1, although an unset maxLevel reads as 0.
            this[newEventID].maxLevel = 1;
            this[newEventID].hasPlayed = false;
            this[newEventID].cooldownEndsAt = 0L;
            this[newEventID].claimedFinalReward = false;
            // Fresh collections are used, so the reset never shares the default instances.
            this[newEventID].firstPlayList = new List<object> {true, true, true};
            this[newEventID].levelScores = new Dictionary<string, object> {{"1", 0L}, {"2", 0L}, {"3", 0L}};
            this[newEventID].lastEventScore = 0;
        }
    }
}
