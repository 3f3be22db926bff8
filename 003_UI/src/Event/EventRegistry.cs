using System;
using System.Collections.Generic;
using UnityEngine;

namespace Event
{
    /// <summary>
    /// One channel of handlers keyed by event type. A handler is called for events of exactly its
    /// type, in the order added; adding the same delegate twice keeps one entry. A handler removed
    /// while an event is being dispatched is not called for that event.
    /// </summary>
    public sealed class EventRegistry
    {
        private sealed class Entry
        {
            public Delegate handler;
            public Action<GameEvent> invoke;
            public bool removed;
        }

        private readonly Dictionary<Type, List<Entry>> handlers = new Dictionary<Type, List<Entry>>();

        public void AddEventHandler<T>(Action<T> handler) where T : GameEvent
        {
            Add(typeof(T), handler, handler == null ? null : new Action<GameEvent>(e => handler((T)e)));
        }

        public void AddEventHandler<T>(Action handler) where T : GameEvent
        {
            AddEventHandler(typeof(T), handler);
        }

        public void AddEventHandler(Type type, Action handler)
        {
            Add(type, handler, handler == null ? null : new Action<GameEvent>(e => handler()));
        }

        public void AddEventHandler(Type type, Action<GameEvent> handler)
        {
            Add(type, handler, handler);
        }

        public void RemoveEventHandler<T>(Action<T> handler) where T : GameEvent
        {
            RemoveEventHandler(typeof(T), (Delegate)handler);
        }

        public void RemoveEventHandler<T>(Action handler) where T : GameEvent
        {
            RemoveEventHandler(typeof(T), handler);
        }

        public void RemoveEventHandler(Type type, Action handler)
        {
            RemoveEventHandler(type, (Delegate)handler);
        }

        public void RemoveEventHandler(Type type, Delegate handler)
        {
            List<Entry> list;
            if (type == null || handler == null || !this.handlers.TryGetValue(type, out list))
            {
                return;
            }
            int index = list.FindIndex(entry => entry.handler.Equals(handler));
            if (index >= 0)
            {
                list[index].removed = true;
                list.RemoveAt(index);
            }
        }

        /// <summary>
        /// Calls every handler of the event's runtime type. A failing handler is logged and the
        /// others still run.
        /// </summary>
        public void Dispatch(GameEvent gameEvent)
        {
            List<Entry> list;
            if (gameEvent == null || !this.handlers.TryGetValue(gameEvent.GetType(), out list) || list.Count == 0)
            {
                return;
            }
            foreach (Entry entry in list.ToArray())
            {
                if (entry.removed)
                {
                    continue;
                }
                try
                {
                    entry.invoke(gameEvent);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }

        /// <summary>
        /// Drops every handler; handlers still running a dispatch are skipped from then on.
        /// </summary>
        public void Clear()
        {
            foreach (List<Entry> list in this.handlers.Values)
            {
                list.ForEach(entry => entry.removed = true);
            }
            this.handlers.Clear();
        }

        private void Add(Type type, Delegate handler, Action<GameEvent> invoke)
        {
            // An unresolved event name gives a null type; there is nothing to listen to then.
            if (type == null || handler == null)
            {
                return;
            }
            List<Entry> list;
            if (!this.handlers.TryGetValue(type, out list))
            {
                list = new List<Entry>();
                this.handlers.Add(type, list);
            }
            if (!list.Exists(entry => entry.handler.Equals(handler)))
            {
                list.Add(new Entry { handler = handler, invoke = invoke });
            }
        }
    }
}
