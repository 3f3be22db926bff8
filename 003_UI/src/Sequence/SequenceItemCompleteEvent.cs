/*
 * Event carrying the game object whose part of a sequence has completed.
 */
using UnityEngine;

namespace Sequence
{
    public sealed class SequenceItemCompleteEvent : GameEvent
    {
        public GameObject item;

        public SequenceItemCompleteEvent(GameObject item)
        {
            this.item = item;
        }
    }
}
