/*
 * On entering its state, tells the nearest BoxingGloveView on the animated object or its parents
 * that the effect has ended.
 */
using UnityEngine;

public class BoxingGloveEffectsEnded : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponentInParent<BoxingGloveView>().OnEffectEnded();
    }
}
