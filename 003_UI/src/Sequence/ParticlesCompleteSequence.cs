/*
 * Reports itself as a completed sequence item once all its child particle systems finish.
 */
using UnityEngine;

namespace Sequence
{
    public class ParticlesCompleteSequence : ParticlesCompleteDispatcher
    {
        protected override void OnAllSystemsComplete()
        {
            GlobalState.EventService.Dispatch(new SequenceItemCompleteEvent(gameObject));
        }
    }
}
