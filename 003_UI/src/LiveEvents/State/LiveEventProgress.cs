/*
 * Keeps one live event's saved progress as named values in a state dictionary, with defaults for
 * values never stored. Completed is held only in memory and announces completion once. For events
 * marked global, every progress change is also added to offlineProgress and pushed to a shared
 * server counter. A successful reply overwrites progress with the server total and clears the
 * pushed amount, while a failed reply leaves that amount to be sent with the next update.
 * Initialize syncs global events this way and then collects every threshold that has become
 * collectable.
 */
using System;
using System.Collections.Generic;
using gs.data;
using LiveEvents.Events;
using LiveEvents.Model;
using UnityEngine;
using Util;
using Action = System.Action;

namespace LiveEvents.State
{
    public sealed class LiveEventProgress : global::State.StateHandler
    {
        /// <summary>
        /// Joins an event ID and an end timestamp with an underscore; an ID "X" ending at 500 gives
        /// "X_500".
        /// </summary>
        public const string COMPLETE_KEY_FORMAT = "{0}_{1}";
        
        #region State Keys

        private const string EVENT_ID                 = "eventID";
        private const string EVENT_KEY                = "eventKey";
        private const string PROGRESS                 = "progress";
        private const string FIRST_RUN                = "firstRun";
        private const string OFFLINE_PROGRESS         = "offlineProgress";
        private const string NEXT_TO_COLLECT          = "nextToCollect";
        private const string STARTED_AT               = "startedAt";
        private const string END_DATE                 = "endDate";
        private const string REMAINING_TIME           = "remainingTime";
        private const string GLOBAL                   = "global";
        private const string COMPLETE_POPUP_SHOWN     = "completePopupShown";
        private const string FIRST_SHOW               = "FirstShow";
        private const string STARTED_AT_LEVEL         = "startedAtLevel";
        private const string EVENT_POPUP_REQUESTED_BY_USER = "eventPopupRequestedByUser";

        #endregion

        /// <summary>
        /// This flag is not stored in state, so it starts false for every new instance.
        /// </summary>
        private bool completed = false;

        /// <summary>
        /// Amount of offlineProgress currently sent and awaiting a reply; held only in memory.
        /// </summary>
        private long sendingProgress = 0L;

        public bool Completed
        {
            get { return completed; }

            set
            {
                // Only a change from false to true dispatches LiveEventCompleteEvent; setting true
                // again or setting false does nothing, so the event fires at most once per
                // instance.
                if (!completed && value)
                {
                    completed = true;
                    GlobalState.EventService.Dispatch(new LiveEventCompleteEvent(eventKey));
                }
            }
        }

        /// <summary>
        /// Hides a base member of the same name.
        /// </summary>
        public new string eventID
        {
            get { return GetValue(EVENT_ID, string.Empty); }
            set { SetValue(EVENT_ID, value); }
        }

        public string eventKey
        {
            get { return GetValue(EVENT_KEY, string.Empty); }
            set { SetValue(EVENT_KEY, value); }
        }
        
        public long startedAt
        {
            get { return GetValue(STARTED_AT, 0L); }
            set { SetValue(STARTED_AT, value); }
        }
        
        public long endDate
        {
            get { return GetValue(END_DATE, 0L); }
            set { SetValue(END_DATE, value); }
        }

        public long progress
        {
            get { return GetValue(PROGRESS, 0L); }
            set 
            { 
                var previous = progress;
                // The setter never stores progress below zero. For a global event, a change from 5
                // to 8 adds 3 to offlineProgress before that amount is sent.
                var stored = Math.Max(0L, value);
                SetValue(PROGRESS, stored); 
                if (global)
                {
                    offlineProgress += stored - previous;
                    UpdateGlobalCounter();
                }
            }
        }

        public bool firstRun
        {
            get { return GetValue(FIRST_RUN, true); }
            set { SetValue(FIRST_RUN, value); }
        }
        
        public bool firstShow
        {
            get { return GetValue(FIRST_SHOW, true); }
            set { SetValue(FIRST_SHOW, value); }
        }
        
        public long offlineProgress
        {
            get { return GetValue(OFFLINE_PROGRESS, 0L); }
            set { SetValue(OFFLINE_PROGRESS, value); }
        }

        public long nextToCollect
        {
            get { return GetValue(NEXT_TO_COLLECT, 0L); }
            set { SetValue(NEXT_TO_COLLECT, value); }
        }

        public long remainingTime
        {
            // The long.MaxValue default means an event whose countdown was never stored counts as
            // having time left until the state timer replaces the value.
            get { return GetValue(REMAINING_TIME, long.MaxValue); }
            set { SetValue(REMAINING_TIME, value, false); }
        }

        public bool global
        {
            get { return GetValue(GLOBAL, false); }
            set { SetValue(GLOBAL, value); }
        }

        public bool completePopupShown
        {
            get { return GetValue(COMPLETE_POPUP_SHOWN, false); }
            set { SetValue(COMPLETE_POPUP_SHOWN, value); }
        }

        public long startedAtLevel
        {
            get { return GetValue(STARTED_AT_LEVEL, 0L); }
            set { SetValue(STARTED_AT_LEVEL, value); }
        }

        public bool eventPopupRequestedByUser
        {
            get { return GetValue(EVENT_POPUP_REQUESTED_BY_USER, false); }
            set { SetValue(EVENT_POPUP_REQUESTED_BY_USER, value); }
        }

        /// <summary>
        /// This is the key under which the event's completion is recorded, built from its ID and
        /// end date.
        /// </summary>
        public string CompleteKey
        {
            get { return GetCompleteKey(eventID, endDate); }
        }

        public static string GetCompleteKey(string id, long timestamp)
        {
            return string.Format(COMPLETE_KEY_FORMAT, id, timestamp);
        }

        public override void Initialize(IDictionary<string, object> topLevelState)
        {
            base.Initialize(topLevelState);
            if (global)
            {
                // The threshold loop runs only after a successful counter reply, so collection is
                // based on the server total.
                UpdateGlobalCounter(() => {
                    var liveEvent = GlobalState.LiveEventService.Events[eventKey];
                    for (int i = 0, count = liveEvent.Thresholds.Count; i < count; i++)
                    {
                        if (liveEvent.CanCollectThreshold(i))
                        {
                            liveEvent.CollectThreshold(i);
                        }
                    }
                });
            }
        }

        private void GlobalCounterResponseCallback(string id, long sent)
        {
            if (!string.IsNullOrEmpty(id))
            {
                // Any non-empty id counts as success, and the pushed offline amount is then
                // cleared so it is not counted twice.
                offlineProgress -= sent;
            }
        }

        public void UpdateGlobalCounter(Action callback = null)
        {
            // Sends the accumulated offlineProgress that is not already awaiting a reply.
            long sent = offlineProgress - sendingProgress;
            UpdateGlobalCounter(sent, s =>
            {
                GlobalCounterResponseCallback(s, sent);
                if (callback != null)
                {
                    callback();
                }
            });
        }

        private void UpdateGlobalCounter(long score, Action<string> callback = null)
        {
            sendingProgress += score;
            global::Model.AsyncOp.UniversalCounterOp.Update(eventKey, score, response =>
            {
                sendingProgress -= score;
                if (response.ok)
                {
                    // Writes progress through SetValue rather than the progress setter, so the
                    // server total neither adds to offlineProgress nor triggers another update.
                    // Nothing runs on a response that is not ok.
                    SetValue(PROGRESS, Convert.ToInt64(((IDictionary<string, object>)response.result)["a"]));
                    NotifyListenersCallback(null);
                    if (callback != null)
                    {
                        callback(eventKey);
                    }
                }
            });
        }
    }
}
