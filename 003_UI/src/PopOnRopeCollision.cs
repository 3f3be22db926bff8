/*
 * On a rope collision, this bubble, the colliding one, or both are popped together in one
 * reaction, as configured. The colliding bubble is added only when this one is not invincible and
 * the colliding bubble's type is not ignored. In the editor, OnValidate logs an error if both
 * options are off.
 */
using System.Collections.Generic;
using Reaction;
using UnityEngine;

public class PopOnRopeCollision : BubbleModelBehaviour
{
    [SerializeField] 
    [Tooltip("Add Bubble Types that you want to ignore")]
    private List<BubbleType> ignoreList;
    [SerializeField] 
    private bool popSelf = true;
    [SerializeField] 
    private bool popColliding = true;

    #region BubbleModelBehaviour
    protected override void AddListeners()
    {
        Model.OnRopeCollision += OnRopeCollision;
    }

    protected override void RemoveListeners()
    {
        Model.OnRopeCollision -= OnRopeCollision;
    }
    #endregion

    #region Event Responders
    private void OnRopeCollision(Bubble collidingModel)
    {
        List<Bubble> bubbleList = new List<Bubble>();

        if (popSelf)
        {
            // popSelf adds this bubble even while it is invincible; invincibility only gates the
            // colliding bubble.
            bubbleList.Add(Model);
        }

        if (!Model.IsInvincible && popColliding && !ignoreList.Contains(collidingModel.type))
        {
            bubbleList.Add(collidingModel);            
        }

        // Nothing is dispatched when neither bubble qualifies.
        if (bubbleList.Count > 0)
            ReactionEvent.Dispatch(new PopReaction(bubbleList));
    }
    #endregion

    private void OnValidate()
    {
        if (!popSelf && !popColliding)
        {
            Debug.LogError("You must have at least one of PopSelf or PopColliding enabled");
        }
    }
}
