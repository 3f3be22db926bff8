/*
 * Turns game events matched by analytics definitions, parsed from a JSON text asset, into gs
 * analytics TrackEvent calls. Events that arrive before GS initialization are buffered in order
 * and replayed once the analytics API is set. Each event's values are gathered key by key from
 * data sources found by reflection, and the source chosen for each key is cached. Value
 * dictionaries come from a pool and stay in liveEventValues until a flush coroutine calls
 * analytics.Flush and returns them. Only definitions marked flush start that coroutine.
 */
using Event.Dynamic;
using gs;
using gs.analytics;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Util;

namespace Analytics
{
    /// <summary>
    /// Dynamic listener for analytics events.
    /// </summary>
    public sealed class AnalyticsDispatcher : DynamicEventListener<AnalyticsEvent>
    {
        [SerializeField]
        private TextAsset eventDefinitions;

        private gs.analytics.Analytics analytics;
        private AnalyticsDataSource[] dataSources;
        private readonly Dictionary<string, AnalyticsDataSource> dataSourceCache =
            new Dictionary<string, AnalyticsDataSource>();
        /// <summary>
        /// Pooled value dictionaries. Get is followed by Clear, so a reused dictionary starts
        /// empty.
        /// </summary>
        private readonly ObjectPool<System.Collections.Generic.Dictionary<string, object>> eventValuePool =
            new ObjectPool<System.Collections.Generic.Dictionary<string, object>>();
        private readonly List<System.Collections.Generic.Dictionary<string, object>> liveEventValues =
            new List<System.Collections.Generic.Dictionary<string, object>>();
        /// <summary>
        /// Holds events heard before analytics is set; OnGSInitialized replays them in arrival
        /// order.
        /// </summary>
        private readonly Queue<Tuple<AnalyticsEvent, GameEvent>> eventBuffer =
            new Queue<Tuple<AnalyticsEvent, GameEvent>>();
        /// <summary>
        /// Set while a flush coroutine is pending, so that a second one is not started.
        /// </summary>
        private bool flushing;

        public void Start()
        {
            this.dataSources = this.CreateDataSources();

            this.InitializeFromJSON(this.eventDefinitions.text);

            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(this.OnGSInitialized);
        }

        /// <summary>
        /// With no analytics API yet, the pair is queued rather than dropped.
        /// </summary>
        protected override void HandleEvent(AnalyticsEvent analyticsEvent, GameEvent gameEvent)
        {
            if (this.analytics != null)
            {
                this.DispatchEvent(analyticsEvent, gameEvent);
            }
            else
            {
                this.eventBuffer.Enqueue(new Tuple<AnalyticsEvent, GameEvent>(analyticsEvent, gameEvent));
            }
        }

        private AnalyticsDataSource[] CreateDataSources()
        {
            var types = ReflectionUtil.GetDerivedTypes<AnalyticsDataSource>();

            // Every type derived from AnalyticsDataSource is created through its parameterless
            // constructor. The array order decides which source wins a key that several of them
            // provide.
            return types.Select(t => (AnalyticsDataSource)Activator.CreateInstance(t)).ToArray();
        }

        private Dictionary<string, object> GetEventValues(AnalyticsEvent analyticsEvent, GameEvent gameEvent)
        {
            var eventValues = this.eventValuePool.Get();

            eventValues.Clear();

            foreach (var key in analyticsEvent.Data)
            {
                // For GAME_BONUS events whose bonus item name contains "coins", item_bal is left
                // out of the values entirely.
                if(key == "item_bal"
                    && analyticsEvent.ID == "GAME_BONUS"
                    && gameEvent is Analytics.Events.BonusReceivedEvent
                    && ((Analytics.Events.BonusReceivedEvent)gameEvent).item.Contains("coins"))
                {
                    continue;
                }

                var source = this.GetDataSource(key, gameEvent);

                if (source != null)
                {
                    var value = source.GetValue(key, gameEvent);

                    // A null value is stored as an empty string so the key still appears. Keys
                    // with no source are logged and omitted.
                    eventValues.Add(key, (value == null ? string.Empty : value));
                }
                else
                {
                    Debug.LogWarningFormat("Missing data key {0} in analytics event {1}.", key, analyticsEvent.ID);
                }
            }

            // Tracked so that Flush can return the dictionary to the pool after analytics has
            // flushed.
            this.liveEventValues.Add(eventValues);

            return eventValues;
        }

        /// <summary>
        /// Gets the analytics data source for a key.  If no data source provides
        /// that key, returns null.
        /// </summary>
        /// <returns>The appropriate data source.</returns>
        /// <param name="key">Key provided by the data source.</param>
        /// <param name="gameEvent">Game event associated with the analytics
        /// one being dispatched.</param>
        private AnalyticsDataSource GetDataSource(string key, GameEvent gameEvent)
        {
            // The first lookup for a key scans the sources in order and stops at the first that
            // provides it. The result is cached even when it is null, so an unknown key is scanned
            // once but warned about on every event.
            if (!this.dataSourceCache.ContainsKey(key))
            {
                AnalyticsDataSource source = null;

                foreach (var test in this.dataSources)
                {
                    if (test.Provides(key))
                    {
                        source = test;
                        break;
                    }
                }

                this.dataSourceCache.Add(key, source);
            }

            return this.dataSourceCache[key];
        }

        private IEnumerator Flush()
        {
            flushing = true;

            // Waits at least one frame, then keeps waiting while the low-performance blockade is
            // set, before flushing.
            yield return null;

            while (GlobalState.Blockade.LowPerformanceBlocked)
            {
                yield return null;
            }

            analytics.Flush();

            // Dictionaries go back to the pool only after analytics.Flush, so a later Get cannot
            // clear values before they are flushed.
            foreach (Dictionary<string, object> eventValue in this.liveEventValues)
            {
                this.eventValuePool.Release(eventValue);
            }

            this.liveEventValues.Clear();

            flushing = false;
        }

        private void DispatchEvent(AnalyticsEvent analyticsEvent, GameEvent gameEvent)
        {
            analytics.TrackEvent(analyticsEvent.ID, this.GetEventValues(analyticsEvent, gameEvent));

            // Events tracked while a flush is pending do not start another; a flush-marked event
            // arriving then is flushed only by the next flush-marked event.
            if (!this.flushing && analyticsEvent.Flush)
            {
                this.StartCoroutine(this.Flush());
            }
        }

        private void OnGSInitialized()
        {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(this.OnGSInitialized);

            this.analytics = GS.Api.Analytics;

            // Replay calls DispatchEvent directly, so buffered events keep their original order
            // and can trigger flushes as live events do.
            while (this.eventBuffer.Count > 0)
            {
                var result = this.eventBuffer.Dequeue();

                DispatchEvent(result.Item1, result.Item2);
            }
        }

        /// <summary>
        /// Pause and resume are reported only once analytics is set. A resume also dispatches a new
        /// SessionStartEvent.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (this.analytics != null)
            {
                ApplicationPausedEvent.Dispatch(pauseStatus);

                if (!pauseStatus)
                {
                    //Setting up event for when app resumes from App BG
                    GlobalState.EventService.Dispatch(new Analytics.Events.SessionStartEvent());
                }
            }
        }
    }

    /// <summary>
    /// Container for data parsed from the event definitions file.
    /// </summary>
    public sealed class AnalyticsEvent : BaseEventDefinition
    {
        public AnalyticsEvent()
        {
        }

        /// <summary>
        /// Event name passed to TrackEvent.
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; private set; }

        /// <summary>
        /// When true, tracking this event starts a flush coroutine unless one is already pending.
        /// </summary>
        [JsonProperty("flush")]
        public bool Flush { get; private set; }

        /// <summary>
        /// Keys to collect, each resolved through a data source; unresolved keys are skipped with a
        /// warning.
        /// </summary>
        [JsonProperty("data")]
        public string[] Data { get; private set; }
    }
}
