/*
 * Persists all live-event progress under "liveEvents", split into an activeEvents container with
 * one LiveEventProgress per event key and a record of completed events. InitializeActiveEvents
 * first rewrites entries saved under a bare event ID to the ID_endDate key, then builds a progress
 * handler for each saved entry. Getting any progress starts a single coroutine that, every tenth
 * of a second, keeps each event's remainingTime in step with its end date and marks the event
 * completed at zero. Completing or resetting events removes them from both the in-memory
 * dictionary and the saved container.
 */
using System.Collections;
using System.Collections.Generic;
using gs.data;
using LiveEvents.Model;
using UnityEngine;
using Util;
using State;
using System.Linq;
using Debug = UnityEngine.Debug;

namespace LiveEvents.State
{
    public sealed class LiveEventState : PersistableStateHandler
    {
        private const string ACTIVE_EVENTS    = "activeEvents";
        private const string COMPLETED_EVENTS = "completedEvents";

        private const string EVENT_ID         = "eventID";
        private const string END_DATE         = "endDate";

        public override string Key
        {
            get { return "liveEvents"; }
        }
        
        public PersistentCompletionHandler completedEvents { get; private set; }
        /// <summary>
        /// In-memory handlers by event key, mirroring the entries in the saved activeEvents
        /// container.
        /// </summary>
        public Dictionary<string, LiveEventProgress> activeEvents { get; private set; }
        /// <summary>
        /// The running countdown coroutine, or null when none is running; StartTimer uses this to
        /// avoid starting a second one.
        /// </summary>
        private Coroutine timer;

        public override void Initialize(IDictionary<string, object> topLevelState)
        {
            base.Initialize(topLevelState);
            activeEvents = new Dictionary<string, LiveEventProgress>();
            completedEvents = BuildStateHandlerWithKeyAndCallback<PersistentCompletionHandler>(COMPLETED_EVENTS, state, NotifyListenersCallback);
        }

        private void MigrateOldEvents()
        {
            // This method goes over the saved state and moves events stored
            // under the old key format to the new one.
            IDictionary<string, object> states = GetOrCreateStateContainer(ACTIVE_EVENTS);
            Dictionary<string, string> oldEvents = new Dictionary<string, string>();
            var oldEventsToRemove = new List<string>();
            
            // migrate the old event format to the new one 
            //  i.e. FourthOfJuly 
            //    To FourthOfJuly_123456789
            foreach (var state in states)
            {
                var eventID = state.Value.Opt(EVENT_ID, (string)null);
                var endDate = state.Value.Opt(END_DATE, 0L);
                
                var eventKey = state.Key;
                // An entry uses the old format when its key equals its stored eventID; for
                // example, key "X" with endDate 500 moves to "X_500".
                if (eventKey == eventID)
                {
                    eventKey = eventID + "_" + endDate;
                    // When the new key already exists, the old entry is not copied but is still
                    // removed, so the entry already under the new key wins.
                    if (!states.ContainsKey(eventKey))
                    {
                        oldEvents.Add(eventID, eventKey);
                    }
                    oldEventsToRemove.Add(eventID);
                }
            }
            
            // copy the old entry under the new key
            // then remove the old keys
            foreach (var oldEvent in oldEvents)
            {
                // Copying and removal happen after the scan because changing a dictionary while
                // enumerating it throws. Copying runs first so the old keys still exist to read
                // from.
                states.Add(oldEvent.Value, states[oldEvent.Key]);
            }
            
            foreach (var oldKey in oldEventsToRemove)
            {
                states.Remove(oldKey);
            }
        }
        
        
        public void InitializeActiveEvents()
        {
            MigrateOldEvents();
            
            // create a data structure for the active events
            var container = GetOrCreateStateContainer(ACTIVE_EVENTS);
            foreach (var state in container)
            {
                GetProgress(state.Key, state.Value.Opt(EVENT_ID, (string)null));
            }
        }

        public LiveEventProgress GetProgress(string eventKey, string eventId)
        {
            // StartTimer does nothing when the countdown is already running.
            var currentEvent = GetOrCreate(activeEvents, ACTIVE_EVENTS, eventKey);
            currentEvent.eventID = eventId;
            currentEvent.eventKey = eventKey;
            StartTimer();
            return currentEvent;
        }

        public void CompleteEvent(string eventKey, string eventId)
        {
            var container = GetOrCreateStateContainer(ACTIVE_EVENTS);
            completedEvents.MarkCompleted(eventKey);
            // Removes under both the ID and the key, so an entry stored under either form is
            // dropped before listeners are notified.
            activeEvents.Remove(eventId);
            activeEvents.Remove(eventKey);
            container.Remove(eventId);
            container.Remove(eventKey);
            NotifyListenersCallback(null);
        }

        public bool IsComplete(ScheduleData scheduleData)
        {
            return completedEvents.IsComplete(scheduleData.EventKey);
        }

        public bool IsComplete(LiveEventProgress progressData)
        {
            return completedEvents.IsComplete(progressData.eventKey);
        }

        public void ResetEventState()
        {
            StopTimer();
            var container = GetOrCreateStateContainer(ACTIVE_EVENTS);
            activeEvents.Clear();
            container.Clear();
            NotifyListenersCallback(null);
        }

        private void StartTimer()
        {
            if (timer == null)
            {
                timer = GlobalState.Instance.RunCoroutine(UpdateRemaining());
            }
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                GlobalState.Instance.StopCoroutine(timer);
                timer = null;
            }
        }

        protected override void OnStateChanged()
        {
            base.OnStateChanged();
            // Any state change stops the countdown, which starts again only on the next
            // GetProgress call.
            StopTimer();
        }

        private IEnumerator UpdateRemaining()
        {
            var tick = new WaitForSeconds(.1f);
            var time = Time.time;
            var elapsed = 0f;
            // Waits one frame before the first update.
            yield return null;

            while (activeEvents.Count > 0)
            {
                elapsed += Time.time - time;
                var now = DateTimeUtil.GetUnixTime();
                // Iterates a snapshot of the values, so changes to activeEvents during the updates
                // do not break the loop.
                var events = activeEvents.Values.ToArray();
                foreach (var entry in events)
                {
                    UpdateSecondsRemaining(entry, elapsed, now);
                }

                // on the one second case, reset the elapsed time
                // since we couldn't step up seconds remaining since 
                // elapsed is more than one second.
                if (elapsed >= 1)
                {
                    // Example: after about ten 0.1 s ticks, elapsed reaches about 1.0, so an entry
                    // counting down on its own loses one second and elapsed drops back to its
                    // fraction.
                    elapsed -= Mathf.Floor(elapsed);
                }
                
                time = Time.time;
                yield return tick;
            }

            // The loop ends by itself once no events are active; clearing timer lets a later
            // GetProgress start a new one.
            timer = null;
        }

        private void UpdateSecondsRemaining(LiveEventProgress currentEvent, float elapsed, long now)
        {
            // Seconds left according to the end date and the current Unix time.
            var remainingTime = currentEvent.endDate - now;
            if (!currentEvent.Completed)
            {
                // Reaching zero marks the event completed. Otherwise the stored countdown only
                // moves down to the end-date value: with endDate 1000 at time 990 it becomes 10,
                // replacing a stored 12 or the long.MaxValue default.
                if (currentEvent.remainingTime <= 0L)
                {
                    currentEvent.Completed = true;
                }
                else if (currentEvent.remainingTime >= remainingTime)
                {
                    // The time might veer by a second but the next time
                    // around will adjust appropriately
                    // this could be 2 seconds off. One second back since it was off by 1 by coming from the event 
                    // offset, but we want to keep the time in sync with the server if they are off somehow.
                    currentEvent.remainingTime = remainingTime;
                }
                else if (elapsed >= 1)
                {
                    Debug.LogFormat("I'm in the backup tick and elapse = {0}", elapsed);
                    // When the stored value is already below the end-date value, it counts down on
                    // its own by the whole seconds in elapsed instead.
                    currentEvent.remainingTime -= (long)System.Math.Floor(elapsed);
                }
            }
        }
    }
}
