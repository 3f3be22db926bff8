/*
 * Lets an event class name chosen in the Inspector drive a UnityEvent. StartListening registers a
 * parameterless handler for that type on the transient channel, and StopListening removes it.
 * Listening can begin in Start, and OnDestroy always unregisters.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace FTUE {
    
    public sealed class GameEventHandler : MonoBehaviour {

        [SerializeField, EventName]
        private string eventClass;

        [SerializeField]
        private bool listenOnStart;

        [SerializeField]
        private UnityEvent onEvent;

        private System.Action handler;

        private Type EventType {
            // Resolved on every access with Type.GetType, which returns null when the name cannot
            // be found.
            get { return Type.GetType(eventClass); }
        }

        public void StartListening() {
            // The delegate is created once and kept, so StopListening removes the very instance
            // that was registered.
            handler = handler ?? OnEventReceived;
            GlobalState.EventService.Transient.AddEventHandler(EventType, handler);
        }

        public void StopListening() {
            GlobalState.EventService.Transient.RemoveEventHandler(EventType, handler);
        }

        public void DestroySelf() {
            Destroy(gameObject);
        }

        private void Start() {
            if (listenOnStart) {
                StartListening();
            }
        }

        private void OnDestroy() {
            StopListening();
        }

        private void OnEventReceived() {
            onEvent.Invoke();
        }
    }

}
