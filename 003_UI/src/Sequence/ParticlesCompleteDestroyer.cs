/*
 * Destroys its object once its particle systems finish; if a completion animator is set, it fires
 * that trigger first and destroys the object a frame later.
 */
using UnityEngine;
using Util;

namespace Sequence
{
    public class ParticlesCompleteDestroyer : ParticlesCompleteDispatcher
    {
        const string ANIMATOR_FORCE_COMPLETE = "forceCompletion";
        [SerializeField]
        Animator forceCompletionAnimator;

        protected override void OnAllSystemsComplete()
        {
            if (forceCompletionAnimator != null)
            {
                forceCompletionAnimator.SetTrigger(ANIMATOR_FORCE_COMPLETE);

                FrameUtil.OnNextFrame(() => Destroy(gameObject));
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
