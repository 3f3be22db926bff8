/*
 * Base for sequences that hold a global blockade while their pending game objects finish.
 * Subclasses fill pending, Play registers the blockade, and each completed item is removed. The
 * last removal unsubscribes the handler, runs Complete and drops the blockade.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sequence {
    public abstract class BlockingSequence : Registry.Blockade {

        protected readonly List<GameObject> pending = new List<GameObject>();

        public BlockingSequence() {
            GlobalState.EventService.AddEventHandler<SequenceItemCompleteEvent>(OnItemComplete);
            BlockadeType = Registry.BlockadeType.None;
        }

        public bool Blocking { get { return pending.Count > 0; } }

        public virtual Registry.BlockadeType BlockadeType { get; set; }

        public void Play() {
            GlobalState.Blockade.Add(this);
        }

        protected void OnItemComplete(SequenceItemCompleteEvent gameEvent) {
            // Events for objects not in pending, or already removed, change nothing.
            if (pending.Remove(gameEvent.item) && pending.Count == 0) {
                GlobalState.EventService.RemoveEventHandler<SequenceItemCompleteEvent>(OnItemComplete);
                Complete();
                GlobalState.Blockade.Remove(this);
            }
        }

        protected abstract void Complete();
    }
}
