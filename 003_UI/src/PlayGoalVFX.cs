/*
 * On state entry, fires PlayVFX on the Animator of the rescue goal icon's parent.
 */
using UnityEngine;
using Registry;

public sealed class PlayGoalVFX : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Service.TransformService transformService = 
            GlobalState.Instance.Services.Get<Service.TransformService>();
        Transform icon = transformService.Get(TransformUsage.RescueGoalIcon);
        Animator iconAnimator = icon.parent.GetComponent<Animator>();
        // If the parent has no Animator, nothing happens.
        if (iconAnimator != null)
        {
            iconAnimator.SetTrigger("PlayVFX");
        }
    }
}
