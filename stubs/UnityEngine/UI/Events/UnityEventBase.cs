// Stand-in for the Unity engine: UnityEngine.Events.UnityEventBase, the listener list of an event.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void AddCall(Delegate call)
        {
            listeners.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            int index = listeners.LastIndexOf(call);
            if (index >= 0)
            {
                listeners.RemoveAt(index);
            }
        }

        // A copy, so listeners may add or remove listeners while the event runs.
        protected Delegate[] Calls()
        {
            return listeners.ToArray();
        }
    }
}
