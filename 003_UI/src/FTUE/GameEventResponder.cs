/*
 * Turns game events into UnityEvents wired in the Inspector. OnEnable builds a table from event
 * type to UnityEvent.Invoke and registers each pair on the transient channel. It also adds typed
 * handlers for camera moves and power-up application on the service itself, and OnDisable removes
 * the same set. A finished camera move picks the up or down callback from the event's direction. A
 * power-up application fires only when its type matches the configured one.
 */
using UnityEngine;
using UnityEngine.Events;
using PowerUps;
using System.Collections.Generic;
using System;
using Event;
using Analytics.Events;

namespace FTUE {

    public sealed class GameEventResponder : MonoBehaviour {

        [SerializeField]
        private UnityEvent onPowerUpCharacterReturnToBack;

        [SerializeField]
        private UnityEvent onReactionsFinished;

        [SerializeField]
        private UnityEvent onBubbleFired;

        [SerializeField]
        private UnityEvent onMovedCameraUp;

        [SerializeField]
        private UnityEvent onMovedCameraDown;

        [SerializeField]
        private UnityEvent onPreLevelBoosterToggled;

        [SerializeField]
        private UnityEvent onInLevelBoosterActivated;

        [SerializeField]
        private UnityEvent onInLevelBoosterEquipped;

        [SerializeField]
        private UnityEvent onTransitionToLevel;

        [SerializeField]
        private UnityEvent onPowerUpApplied;

        [SerializeField]
        private UnityEvent onPopupDisplayed;

        [SerializeField]
        private UnityEvent onBubblesSwaped;

        /// <summary>
        /// Power-up type compared against each PowerUpAppliedEvent to decide whether
        /// onPowerUpApplied fires.
        /// </summary>
        [SerializeField]
        private PowerUpType powerUpAppliedType;

        /// <summary>
        /// When set, the types are treated as bit flags and any shared bit counts as a match.
        /// </summary>
        [SerializeField]
        private bool allowPartialPowerMatch;
        
        /// <summary>
        /// Rebuilt on each OnEnable, and OnDisable walks the same instance, so every key and
        /// delegate added is removed with exactly the same pair.
        /// </summary>
        private Dictionary<Type, Action> eventMapping;

        /// <summary>
        /// Destroys whichever object is passed in, not necessarily this one.
        /// </summary>
        public void DestroyGameObjectAfterEvent(GameObject gameObject) {
            Destroy(gameObject);
        }

        public void OnEnable() {

            // Each value captures the UnityEvent's Invoke at enable time, so reassigning a field
            // while enabled has no effect until the next enable.
            eventMapping = new Dictionary<Type, Action> {
                {typeof(BubbleFiredEvent), onBubbleFired.Invoke},
                {typeof(ReactionsFinishedEvent), onReactionsFinished.Invoke},
                {typeof(PowerUpCharacterReturnToBack), onPowerUpCharacterReturnToBack.Invoke},
                {typeof(Booster.BoosterToggledEvent), onPreLevelBoosterToggled.Invoke},
                {typeof(BoosterActivatedEvent), onInLevelBoosterActivated.Invoke},
                {typeof(BoosterEquippedEvent), onInLevelBoosterEquipped.Invoke},
                {typeof(TransitionToLevelEvent), onTransitionToLevel.Invoke},
                {typeof(PopupDisplayedEvent), onPopupDisplayed.Invoke},
                {typeof(SwapBubblesEvent), onBubblesSwaped.Invoke}
            };

            var service = GlobalState.EventService;

            // Passing the add method as the pair handler lets one dictionary walk serve both
            // registration here and removal in OnDisable.
            ManageEventHandlers(service.Transient.AddEventHandler);

            service.AddEventHandler<MoveCameraCompleteEvent>(OnMoveCameraComplete);
            service.AddEventHandler<PowerUpAppliedEvent>(OnPowerUpApplied);
        }

        private void OnPowerUpApplied(PowerUpAppliedEvent gameEvent) {

            // && binds tighter than ||, so the flag test is reached only when exact equality fails
            // and partial matching is on. Example: configured flags A|B with partial matching fire
            // for an applied A, not for an applied C; without it, only A|B itself fires.
            if (powerUpAppliedType == gameEvent.Type || 
                allowPartialPowerMatch && (gameEvent.Type & powerUpAppliedType) != 0) {

                onPowerUpApplied.Invoke();
            }
        }

        public void OnDisable() {

            var service = GlobalState.EventService;

            // Mirrors OnEnable, taking each registered type and delegate pair off the transient
            // channel.
            ManageEventHandlers(
                (type, action) => service.Transient.RemoveEventHandler(type, action));
            
            service.RemoveEventHandler<MoveCameraCompleteEvent>(OnMoveCameraComplete);
            service.RemoveEventHandler<PowerUpAppliedEvent>(OnPowerUpApplied);
        }

        private void ManageEventHandlers(Action<Type, Action> eventHandlerManager) {

            foreach (var typeToActionPair in eventMapping) {

                eventHandlerManager(typeToActionPair.Key, typeToActionPair.Value);
            }
        }

        private void OnMoveCameraComplete(MoveCameraCompleteEvent gameEvent) {

            var handler = !gameEvent.movedUp ? onMovedCameraDown : onMovedCameraUp;
            handler.Invoke();
        }
    }
}
