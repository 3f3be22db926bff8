/*
 * On state entry, sets the animator's Color integer from the bubble model, deferred to the end of
 * the frame.
 */
using UnityEngine;
using Util;

public class SetColorParameter : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        FrameUtil.AtEndOfFrame(delegate
        {
            // Default used when there is no model.
            int color = 1;
            Bubble bubbleModel = GetBubbleModel(animator);
            if (bubbleModel != null)
            {
                color = (int)bubbleModel.Color;
            }
            animator.SetInteger("Color", color);
        });
    }

    /// <summary>
    /// Subclasses can override where the bubble model comes from.
    /// </summary>
    protected virtual Bubble GetBubbleModel(Animator animator)
    {
        return animator.GetComponent<BubbleModelBehaviour>().Model;
    }
}
