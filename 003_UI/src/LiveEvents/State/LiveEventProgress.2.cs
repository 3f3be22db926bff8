using System;
using System.Collections.Generic;
using UnityEngine;

using State;
using Model.AsyncOp;

namespace LiveEvents.State {
    public sealed class LiveEventProgress : StateHandler {

        /// <summary>
        /// The setter only ever moves false to true and sends the complete event once on that
        /// change; setting false is ignored. The value is not saved.
        /// </summary>
        public bool Completed {
            get { return completed; }
            set {
                if(!completed && value) {
                    completed = true;
                    GlobalState.EventService.Dispatch(new LiveEvents.Events.LiveEventCompleteEvent(eventKey));
                }
            }
        }
        /// <summary>
        /// Fields backed by the state dictionary keep their values between sessions through
        /// StateHandler.
        /// </summary>
        public string eventID {
            get { return GetValue(EVENT_ID, string.Empty); }
            set { SetValue(EVENT_ID, value); }
        }
        
        public string eventKey {
            get { return GetValue(EVENT_KEY, string.Empty); }
            set { SetValue(EVENT_KEY, value); }
        }

        public long startedAt {
            get { return GetValue(STARTED_AT, (long)0); }
            set { SetValue(STARTED_AT, value); }
        }

        public long endDate {
            get { return GetValue(END_DATE, (long)0); }
            set { SetValue(END_DATE, value); }
        }


        public long progress {
            get { return GetValue(PROGRESS, (long)0); }
            // The stored value is clamped at 0. For a global event, the stored change is added
            // to offlineProgress before syncing. For example, going from 3 to a set of -2 stores 0
            // and records -3.
            set {
                long oldValue = progress;
                SetValue(PROGRESS, Math.Max((long)0, value));
                if(global) {
                    offlineProgress += (Math.Max((long)0, value) - oldValue);
                    UpdateGlobalCounter();
                }
            }
        }

        public bool firstRun {
            get { return GetValue(FIRST_RUN, true); }
            set { SetValue(FIRST_RUN, value); }
        }

        /// Value meant for saving the first show for new users in
        /// user state.
        public bool firstShow {
            get { return GetValue("FirstShow", true); }
            set { SetValue("FirstShow", value); }
        }

        /// Value meant for tracking the amount of sync progress to apply when the user goes online
        public long offlineProgress {
            get { return GetValue("offlineProgress", (long)0); }
            set { SetValue("offlineProgress", value); }
        }

        public long nextToCollect {
            get { return GetValue("nextToCollect", (long)0); }
            set { SetValue("nextToCollect", value); }
        }
        
        /// <summary>
        /// Defaults to long.MaxValue when unset. The last argument to SetValue differs from the
        /// other setters.
        /// </summary>
        public long remainingTime {
            get { return GetValue("remainingTime", long.MaxValue); }
            set { SetValue("remainingTime", value, false); }
        }

        /// Value indicating a global event with progress shared by all
        /// and tracked via an universal counter
        public bool global {
            get { return GetValue("global", false); }
            set { SetValue("global", value); }
        }
        /// Value meant for determining whether or not the completed popup should
        /// be shown after user has gone online after complete.
        public bool completePopupShown {
            get { return GetValue("completePopupShown", false); }
            set { SetValue("completePopupShown", value); }
        }

        public long startedAtLevel {
            get { return GetValue(STARTED_AT_LEVEL, (long)0); }
            set { SetValue(STARTED_AT_LEVEL, value); }
        }

        public bool eventPopupRequestedByUser {
            get { return GetValue(EVENT_POPUP_REQUESTED_BY_USER, false); }
            set { SetValue(EVENT_POPUP_REQUESTED_BY_USER, value); }
        }

        /// <summary>
        /// For example, id "side" with endDate 100 gives "side_100".
        /// </summary>
        public string CompleteKey { get { return GetCompleteKey(eventID, endDate); } }

        public static string GetCompleteKey(string id, long timestamp) {
            return string.Format(COMPLETE_KEY_FORMAT, id, timestamp);
        }

        public const string COMPLETE_KEY_FORMAT = "{0}_{1}";
        private const string EVENT_ID = "eventID", EVENT_KEY = "eventKey", PROGRESS = "progress",
        FIRST_RUN = "firstRun", OFFLINE_PROGRESS = "offlineProgress", NEXT_TO_COLLECT = "nextToCollect",
        STARTED_AT = "startedAt", END_DATE = "endDate", REMAINING_TIME = "remainingTime",
        GLOBAL = "global", COMPLETE_POPUP_SHOWN = "completePopupShown",
        FIRST_SHOW = "FirstShow",
        STARTED_AT_LEVEL = "startedAtLevel", EVENT_POPUP_REQUESTED_BY_USER = "eventPopupRequestedByUser";

        private bool completed = false;

        public override void Initialize(IDictionary<string, object> topLevelState) {
            base.Initialize(topLevelState);

            // A global event syncs its pending offline progress at load. After the shared total
            // comes back, every threshold it reaches is collected.
            if(global) {
                UpdateGlobalCounter(() => {
                    if(GlobalState.LiveEventService.Events.ContainsKey(eventKey)) {
                        var liveEvent = GlobalState.LiveEventService.Events[eventKey];
                        for(int i = 0, c = liveEvent.Thresholds.Count; i < c; ++i) {
                            if(liveEvent.CanCollectThreshold(i)) {
                                liveEvent.CollectThreshold(i);
                            }
                        }
                    }
                });
            }
        }

        /// Amount already sent and still waiting for a response.
        private long pendingProgress = 0;

        /// <summary>
        /// The sent amount is no longer pending; a non-empty id means the server took it, so it
        /// is removed from the offline amount.
        /// </summary>
        private void GlobalCounterResponseCallback(string id, long sent) {
            pendingProgress -= sent;
            if(!string.IsNullOrEmpty(id)) {
                offlineProgress -= sent;
            }
        }

        public void UpdateGlobalCounter(Action callback = null) {
            long sent = offlineProgress - pendingProgress;
            pendingProgress += sent;
            UpdateGlobalCounter(sent, (string s) => {
                GlobalCounterResponseCallback(s, sent);
                if(callback != null && !string.IsNullOrEmpty(s)) {
                    callback();
                }
            });
        }

        /// <summary>
        /// On success the local progress becomes the server's shared total from field "a". This is
        /// written directly, so neither the clamp nor the offline tracking runs. A failed response
        /// leaves offlineProgress to be sent on the next update.
        /// </summary>
        private void UpdateGlobalCounter(long score, Action<string> callback = null) {
            UniversalCounterOp.Update(eventKey, score, (gs.data.AsyncOpResponse response) => {
                if(response.ok) {
                    SetValue(PROGRESS, Convert.ToInt64((response.result as IDictionary<string, object>)["a"]));
                    NotifyListenersCallback(null);
                    if(callback != null) {
                        callback(eventKey);
                    }
                } else if(callback != null) {
                    callback(null);
                }
            });
        }
    }
}
