using System;
using Util;

namespace Event
{
    /// <summary>
    /// The EventService: handlers added directly live in the Transient channel (GlobalState clears
    /// it when a scene unloads), those added through Persistent stay. Transient handlers run first:
    /// a live event's goal (transient) counts a round before the event's persistent handler reads it.
    /// </summary>
    public sealed class EventDispatcher : Service.EventService
    {
        private readonly EventRegistry persistent = new EventRegistry();
        private readonly EventRegistry transient = new EventRegistry();
        private readonly ObjectPool<GameEvent> pool = new ObjectPool<GameEvent>();

        public EventRegistry Persistent
        {
            get { return this.persistent; }
        }

        public EventRegistry Transient
        {
            get { return this.transient; }
        }

        public void AddEventHandler<T>(Action<T> handler) where T : GameEvent
        {
            this.transient.AddEventHandler(handler);
        }

        public void AddEventHandler<T>(Action handler) where T : GameEvent
        {
            this.transient.AddEventHandler<T>(handler);
        }

        public void RemoveEventHandler<T>(Action<T> handler) where T : GameEvent
        {
            this.persistent.RemoveEventHandler(handler);
            this.transient.RemoveEventHandler(handler);
        }

        public void RemoveEventHandler<T>(Action handler) where T : GameEvent
        {
            this.persistent.RemoveEventHandler<T>(handler);
            this.transient.RemoveEventHandler<T>(handler);
        }

        public void Dispatch<T>(T gameEvent) where T : GameEvent
        {
            this.transient.Dispatch(gameEvent);
            this.persistent.Dispatch(gameEvent);
        }

        public T GetPooledEvent<T>() where T : GameEvent
        {
            return this.pool.Get<T>();
        }

        public void DispatchPooled<T>(T gameEvent) where T : GameEvent
        {
            Dispatch(gameEvent);
            this.pool.Release(gameEvent);
        }
    }
}
