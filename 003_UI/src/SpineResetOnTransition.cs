/*
 * Resets the Spine skeleton to its setup pose whenever a selected transition fires.
 */
using UnityEngine;

public class SpineResetOnTransition : SelectableTransitionBehaviour
{
    private Spine.Skeleton skeleton;

    protected override void OnSetTransition(Animator animator)
    {
        // The skeleton is looked up on each call until one is found, and then it is cached.
        if (skeleton == null && animator.gameObject.GetComponent<Spine.Unity.SkeletonAnimator>() != null)
        {
            skeleton = animator.gameObject.GetComponent<Spine.Unity.SkeletonAnimator>().Skeleton;
        }

        if (skeleton != null)
        {
            skeleton.SetToSetupPose();
        }
    }
}
