/*
 * MonoBehaviour base that binds definitions described in JSON to game events by type name.
 * Initialize resolves each EventName to a type in Assembly-CSharp, groups the definitions per type
 * in eventMap and registers OnEvent as a persistent handler; names that do not resolve only log a
 * warning. When an event fires, OnEvent passes every definition for its runtime type to the
 * subclass's HandleEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace Event.Dynamic
{
    public abstract class DynamicEventListener<T> : MonoBehaviour where T : BaseEventDefinition
    {
        protected abstract void HandleEvent(T eventDefinition, GameEvent gameEvent);

        protected void InitializeFromJSON(string json)
        {
            Initialize(JsonConvert.DeserializeObject<T[]>(json));
        }

        protected void Initialize(T[] events)
        {
            var eventService = GlobalState.EventService;
            foreach (var el in events)
            {
                // EventName has to be a type name including its namespace, for example
                // "GoldenHeart.GoldenHeartReceiveEvent", for Type.GetType to resolve it.
                var type = Type.GetType($"{el.EventName}, Assembly-CSharp");
                if (type != null)
                {
                    if (!eventMap.ContainsKey(type))
                    {
                        eventMap.Add(type, new List<T>());
                    }
                    eventMap[type].Add(el);
                    eventService.Persistent.AddEventHandler(type, OnEvent);
                }
                else
                {
                    Debug.LogWarningFormat("Dynamic event is looking for missing event type {0} in class {1}.", el.EventName, GetType().Name);
                }
            }
        }

        private readonly Dictionary<Type, List<T>> eventMap = new Dictionary<Type, List<T>>();

        private void OnEvent(GameEvent gameEvent)
        {
            foreach (var eventDefinition in eventMap[gameEvent.GetType()])
            {
                HandleEvent(eventDefinition, gameEvent);
            }
        }
    }
}
