/*
 * Keeps the progress of one VIP event as typed values in persisted state, each property reading
 * its key with a default when absent. SetData starts a new event, and ResetData returns every
 * value to its getter default.
 */
using UnityEngine;

using gs;
using gs.data;
using gs.data.helpers;
using gs.data.web;
using Util;

namespace State
{
    public sealed class VIPState : PersistableStateHandler
    {
        /// <summary>
        /// Keys under which each value is persisted; renaming one makes its property read the
        /// default and stop seeing earlier data.
        /// </summary>
        private const string EVENT_ID = "eventID";
        private const string CLAIMED_FINAL_REWARD = "claimedFinalReward";
        private const string CURRENT_STAGE = "currentStage";
        private const string CURRENT_THRESHOLD = "currentThreshold";
        private const string CURRENT_THRESHOLD_SCORE = "currentThresholdScore";
        private const string CURRENT_LEVEL_SEED = "currentLevelSeed";
        private const string CURRENT_LEVEL = "currentLevel";

        public string eventID
        {
            get
            {
                return GetValue<string>(EVENT_ID, string.Empty);
            }
            set
            {
                SetValue<string>(EVENT_ID, value);
            }
        }

        public bool claimedFinalReward
        {
            get
            {
                return GetValue<bool>(CLAIMED_FINAL_REWARD, false);
            }
            set
            {
                SetValue<bool>(CLAIMED_FINAL_REWARD, value);
            }
        }

        public long currentStage
        {
            get
            {
                // Stage reads as 1 when absent, matching the value ResetData writes.
                return GetValue<long>(CURRENT_STAGE, 1L);
            }
            set
            {
                SetValue<long>(CURRENT_STAGE, value);
            }
        }

        public long currentThreshold
        {
            get
            {
                return GetValue<long>(CURRENT_THRESHOLD, 0L);
            }
            set
            {
                SetValue<long>(CURRENT_THRESHOLD, value);
            }
        }

        public long currentThresholdScore
        {
            get
            {
                return GetValue<long>(CURRENT_THRESHOLD_SCORE, 0L);
            }
            set
            {
                SetValue<long>(CURRENT_THRESHOLD_SCORE, value);
            }
        }

        public long currentLevelSeed
        {
            get
            {
                return GetValue<long>(CURRENT_LEVEL_SEED, 0L);
            }
            set
            {
                SetValue<long>(CURRENT_LEVEL_SEED, value);
            }
        }

        public long currentLevel
        {
            get
            {
                return GetValue<long>(CURRENT_LEVEL, 0L);
            }
            set
            {
                SetValue<long>(CURRENT_LEVEL, value);
            }
        }

        /// <summary>
        /// Records the new event id and level seed and clears the final-reward flag, but leaves
        /// stage, threshold, score and level as they were, so those carry over unless ResetData
        /// runs as well.
        /// </summary>
        public void SetData(string newEventID, int levelSeed)
        {
            eventID = newEventID;
            // The int seed widens to long.
            currentLevelSeed = levelSeed;
            claimedFinalReward = false;
        }

        /// <summary>
        /// Sets each value back to the default its getter uses for a missing key: an empty event
        /// id, stage 1, and zero for threshold, score, seed and level.
        /// </summary>
        public void ResetData()
        {
            eventID = string.Empty;
            claimedFinalReward = false;
            currentStage = 1L;
            currentThreshold = 0L;
            currentThresholdScore = 0L;
            currentLevelSeed = 0L;
            currentLevel = 0L;
        }
    }
}
