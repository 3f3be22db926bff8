/*
 * Serializable data classes that describe a live event: its presentation and completion settings,
 * its schedule window with level range and loot table, its reward thresholds, and its translation
 * strings. ScheduleData also builds the EventKey string that other code compares against the key
 * in LiveEventCompleteEvent.
 */
using System;
using System.Collections.Generic;
using Questing;
using Rewards.Model;
using UI.Popup;
using UnityEngine;

namespace LiveEvents.Model
{
    [Serializable]
    public sealed class LiveEventDefinition
    {
        public QuestType type;
        public bool global;
        public List<string> restrictions;
        public TranslationData translations;
        public HeaderData headers;
        public string onContinueFunction;
        public string eventPrefab;
        public string progressPrefab;
        public string popupModifier;
        public bool progressOnLose;

        /// <summary>
        /// Unless the serialized data sets them, the popup type defaults to LiveEvent and the
        /// first-time popup defaults to None.
        /// </summary>
        public PopupType eventPopupType = PopupType.LiveEvent;
        
        [Tooltip("Entry showed in Event Menu")]
        public bool showEventEntry = true;
        
        public bool endOnComplete = true;
        public bool canComplete = true;
        public bool autocomplete = true;
        
        [Header("First Time Popup")]
        public PopupType firstTimePopup = PopupType.None;
    }

    [Serializable]
    public sealed class ScheduleData
    {
        public string eventID;
        public long startDate;
        public long endDate;
        public int minimumLevel;
        public int maximumLevel;
        public string lootTableId;
        /// <summary>
        /// Each entry pairs an amount with the rewards granted for it.
        /// </summary>
        public List<ThresholdData> thresholds;

        private const string EVENT_KEY_FORMAT = "{0}_{1}";

        public string EventKey
        {
            // The key joins eventID and endDate with an underscore, so eventID "bank" with endDate
            // 500 gives "bank_500". Two runs of one eventID with different end dates therefore get
            // different keys.
            get { return string.Format(EVENT_KEY_FORMAT, eventID, endDate); }
        }
    }

    [Serializable]
    public sealed class ThresholdData
    {
        public int amount;
        public RewardInfo[] rewards;
    }

    [Serializable]
    public sealed class TranslationData
    {
        public string complete;
        public string fail;
        public string progress;
        public string reward;
        public string header;
        public string multipleReward;
        public string intro;
    }
}
