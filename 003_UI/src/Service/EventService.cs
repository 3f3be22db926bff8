using System;
using Event;

namespace Service
{
    /// <summary>
    /// Sends game events to the handlers added for their exact runtime type. Handlers added
    /// directly go to the Transient channel, which is cleared when a scene unloads; services that
    /// outlive scenes add theirs through Persistent. Removal looks in both channels.
    /// </summary>
    public interface EventService
    {
        EventRegistry Persistent { get; }

        EventRegistry Transient { get; }

        void AddEventHandler<T>(Action<T> handler) where T : GameEvent;

        void AddEventHandler<T>(Action handler) where T : GameEvent;

        void RemoveEventHandler<T>(Action<T> handler) where T : GameEvent;

        void RemoveEventHandler<T>(Action handler) where T : GameEvent;

        void Dispatch<T>(T gameEvent) where T : GameEvent;

        /// <summary>
        /// The instance must go back through DispatchPooled, which returns it to the pool.
        /// </summary>
        T GetPooledEvent<T>() where T : GameEvent;

        void DispatchPooled<T>(T gameEvent) where T : GameEvent;
    }
}
