/*
 * Signals completion to both animation and sequence listeners, either when all child particle
 * systems finish or when the object is disabled.
 */
using UnityEngine;

namespace Sequence
{
    public class ParticlesCompleteAnimation : ParticlesCompleteDispatcher
    {
        protected override void OnAllSystemsComplete()
        {
            Dispatch();
        }

        void OnDisable()
        {
            Dispatch();
        }

        void Dispatch()
        {
            Animation.AnimationCompleteEvent.Dispatch(gameObject);
            GlobalState.EventService.Dispatch(new SequenceItemCompleteEvent(gameObject));
        }
    }
}
