/*
 * When its bubble snaps, fires the OnSnap trigger on the first child animator found. It then pops
 * this bubble, the colliding one, or both, as one reaction sent now or on the next frame.
 */
using System.Collections.Generic;
using Reaction;
using UnityEngine;
using Util;

public class PopOnSnap : BubbleModelBehaviour
{
    [SerializeField] private bool popSelf = true;
    [SerializeField] 
    [Tooltip("Add Bubble Types that you want to ignore")]
    private List<BubbleType> ignoreList;
    [SerializeField] private bool popCollidingBubble;
    [SerializeField] private bool onlyPopShooter = false;

    [SerializeField] private bool popOnNextFrame = false;
    
    #region BubbleModelBehaviour
    protected override void AddListeners()
    {
        Model.OnSnap += OnSnap;
    }

    protected override void RemoveListeners()
    {
        Model.OnSnap -= OnSnap;
    }
    #endregion

    #region Event Responders
    private void OnSnap(Bubble model, Bubble collidingBubble)
    {
        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null)
        {
            anim.SetTrigger("OnSnap");
        }

        // Capacity 2 covers the most this list can hold: self and the colliding bubble.
        List<Bubble> bubbleList = new List<Bubble>(2);

        if (popSelf)
        {
            bubbleList.Add(model);
        }

        // A snap against itself is skipped, so the same bubble is not added twice.
        if (popCollidingBubble && model != collidingBubble)
        {
            // With onlyPopShooter set, only a colliding bubble that has a BubbleSnap component
            // qualifies.
            if (!onlyPopShooter || collidingBubble.gameObject.GetComponent<BubbleSnap>() != null)
            {
                if(!ignoreList.Contains(collidingBubble.type))
                {
                    bubbleList.Add(collidingBubble);
                }
            }            
        }

        // The closure captures the list, so a dispatch on the next frame still sends the bubbles
        // gathered here.
        System.Action _reaction = () =>
        {
            ReactionEvent.Dispatch(new PopReaction(bubbleList));
        };

        if(popOnNextFrame)
        {
            FrameUtil.OnNextFrame(_reaction);            
        } else
        {
            _reaction();
        }
    }
    #endregion
}
