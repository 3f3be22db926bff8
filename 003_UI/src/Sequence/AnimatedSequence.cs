using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sequence {
    /// <summary>
    /// Animated sequence
    /// 
    /// Attached on a game object with all of the callouts in the sequence as children.
    /// Callouts should have a SelectableTranstionBehaviour with SelectedPersist active
    /// triggering the next animation.
    /// </summary>
    public sealed class AnimatedSequence: MonoBehaviour {
        [SerializeField]
        private AnimatedSequence[] startOnComplete;

        private readonly List<GameObject> pending = new List<GameObject>();

        /// <summary>
        /// Only direct children present at Start are tracked. Items added later are never counted,
        /// and a sequence with no children never completes.
        /// </summary>
        public void Start() {
            foreach (Transform child in transform) 
                pending.Add(child.gameObject);

            GlobalState.EventService.AddEventHandler<SequenceItemCompleteEvent>(OnItemComplete);
        }

        public void OnItemComplete(SequenceItemCompleteEvent gameEvent)
        {
            // Remove fails for other sequences' items and repeated reports, so only this
            // sequence's own last item triggers completion.
            if (pending.Remove(gameEvent.item) && pending.Count == 0) {
                GlobalState.EventService.RemoveEventHandler<SequenceItemCompleteEvent>(OnItemComplete);

                var parent = transform.parent;
                // Follow-up sequences become siblings under the same parent before this object is
                // destroyed.
                foreach (AnimatedSequence sequence in startOnComplete) {
                    var instantiated = Instantiate(sequence);
                    instantiated.transform.SetParent(parent, false);
                }
                Destroy(gameObject);
            }
        }
    }
}
