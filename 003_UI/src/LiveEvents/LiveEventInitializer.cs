/*
 * Base component for objects spawned from an event's driver prefab. It remembers the event key
 * when the LiveEvent hands itself over, watches for that event's completion, and by default
 * destroys its game object when the event completes.
 */
namespace LiveEvents {
    using LiveEvents.Events;
    using UnityEngine;
    using UnityEngine.Rendering;

    
    public class LiveEventInitializer : MonoBehaviour
    {
        /// <summary>
        /// When false, the object survives completion and subclasses only see isEventCompleted.
        /// </summary>
        [SerializeField]
        private bool destroyOnComplete = true;
        protected string eventKey;

        protected bool isEventCompleted;

        protected LiveEvent LiveEvent{
            // Looked up by key on each access, not held as a reference.
            get { return GlobalState.LiveEventService.Events[this.eventKey]; }
        }

        public virtual void Initialize(LiveEvent liveEvent) {
            this.eventKey = liveEvent.ScheduleData.EventKey;
            GlobalState.EventService.Persistent.AddEventHandler<LiveEventCompleteEvent>(this.OnLiveEventComplete);
        }

        protected virtual void OnDestroy() {
            GlobalState.EventService.RemoveEventHandler<LiveEventCompleteEvent>(this.OnLiveEventComplete);
        }

        /// <summary>
        /// Completion events for other keys are ignored; the handler unsubscribes after its own
        /// event completes.
        /// </summary>
        private void OnLiveEventComplete(LiveEventCompleteEvent gameEvent) {
            if (gameEvent.eventKey == this.eventKey) {
                this.isEventCompleted = true;
                GlobalState.EventService.RemoveEventHandler<LiveEventCompleteEvent>(this.OnLiveEventComplete);
                if (this.destroyOnComplete && this.gameObject != null) {
                    GameObject.Destroy(this.gameObject);
                }
            }
        }
    }
}
