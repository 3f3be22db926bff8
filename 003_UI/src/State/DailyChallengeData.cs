/*
 * Holds one daily challenge event's state, kept under a Key that DailyChallengeState sets to the
 * event ID. It covers max level reached, whether the event was played, cooldown end, final reward
 * claim and last event score. It also keeps per-level first-play flags and scores. Unset values
 * read as zero, false or empty, and the two collections read as the three-level defaults.
 */
using System.Collections.Generic;

namespace State
{
    public class DailyChallengeData : StateHandler
    {
        private const string EVENT_ID = "eventID";
        private const string MAX_LEVEL = "maxLevel";
        private const string HAS_PLAYED = "hasPlayed";
        private const string COOLDOWN_ENDS_AT = "cooldownEndsAt";
        private const string CLAIMED_FINAL_REWARD = "claimedFinalReward";
        private const string FIRST_PLAY_LIST = "firstPlayList";
        private const string LEVEL_SCORES = "levelScores";
        private const string LAST_EVENT_SCORE = "lastEventScore";

        /// <summary>
        /// When nothing is stored, the getters return these very instances. A caller that edits the
        /// result and writes it back, as DailyChallengeState does, therefore stores this same
        /// object.
        /// </summary>
        private readonly List<object> DEFAULT_FIRST_PLAY_LIST = new List<object>() {true, true, true};
        private readonly Dictionary<string, object> DEFAULT_LEVEL_SCORES = new Dictionary<string, object>() {{"1", 0L}, {"2", 0L}, {"3", 0L}};

        public string eventID
        {
            get { return GetValue<string>(EVENT_ID, string.Empty); }
            set { SetValue<string>(EVENT_ID, value, true); }
        }

        public long maxLevel
        {
            get { return GetValue<long>(MAX_LEVEL, 0L); }
            set { SetValue<long>(MAX_LEVEL, value, true); }
        }

        public bool hasPlayed
        {
            get { return GetValue<bool>(HAS_PLAYED, false); }
            set { SetValue<bool>(HAS_PLAYED, value, true); }
        }

        public long cooldownEndsAt
        {
            get { return GetValue<long>(COOLDOWN_ENDS_AT, 0L); }
            set { SetValue<long>(COOLDOWN_ENDS_AT, value, true); }
        }

        public bool claimedFinalReward
        {
            get { return GetValue<bool>(CLAIMED_FINAL_REWARD, false); }
            set { SetValue<bool>(CLAIMED_FINAL_REWARD, value, true); }
        }

        public long lastEventScore
        {
            get { return GetValue<long>(LAST_EVENT_SCORE, 0L); }
            set { SetValue<long>(LAST_EVENT_SCORE, value, true); }
        }

        /// <summary>
        /// The elements are boxed bools, so readers cast each one.
        /// </summary>
        public List<object> firstPlayList
        {
            get { return GetValue<List<object>>(FIRST_PLAY_LIST, DEFAULT_FIRST_PLAY_LIST); }
            set { SetValue<List<object>>(FIRST_PLAY_LIST, value, true); }
        }

        public Dictionary<string, object> levelScores
        {
            get { return GetValue<Dictionary<string, object>>(LEVEL_SCORES, DEFAULT_LEVEL_SCORES); }
            set { SetValue<Dictionary<string, object>>(LEVEL_SCORES, value, true); }
        }
    }
}
