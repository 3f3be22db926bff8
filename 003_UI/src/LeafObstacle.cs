/*
 * Pops a leaf bubble when another bubble touches it, through a physics collision or a trigger
 * passed in via OnTrigger2D, once the level intro is complete. Touches from itself or from bubbles
 * that are already its neighbours are ignored. All touches are ignored while it is invincible.
 * Sub-state changes move its game object between layers 10 (invincible) and 25.
 */
using UnityEngine;

using System.Linq;
using Reaction;

public class LeafObstacle : BubbleModelBehaviour
{
    private bool puzzleIntroComplete;

    public void OnTrigger2D(Collider2D otherCollider, bool isEntering)
    {
        if (isEntering)
        {
            CollisionCheck(otherCollider.GetComponent<BubbleModelBehaviour>());
        }
    }

    #region MonoBehaviour
    private void Awake()
    {
        GlobalState.EventService.AddEventHandler<LevelIntroCompleteEvent>(PuzzleIntroComplete);
    }

    /// <summary>
    /// The intro handler is removed here only if it has not already removed itself.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        if (!puzzleIntroComplete)
        {
            GlobalState.EventService.RemoveEventHandler<LevelIntroCompleteEvent>(PuzzleIntroComplete);
        }
    }

    #endregion

    #region BubbleModelBehaviour
    protected override void AddListeners()
    {
        Model.OnSubStateChanged += OnSubStateChanged;
    }

    protected override void RemoveListeners()
    {
        Model.OnSubStateChanged -= OnSubStateChanged;
    }
    #endregion

    #region Event Responders
    private void OnSubStateChanged(Bubble bubble, BubbleSubState state)
    {
        // Invincible goes to layer 10 and every other sub-state goes to layer 25.
        bubble.gameObject.layer = state != BubbleSubState.Invincible ? 25 : 10;
    }

    private void PuzzleIntroComplete()
    {
        puzzleIntroComplete = true;
        // One-shot: stops listening once the intro has finished.
        GlobalState.EventService.RemoveEventHandler<LevelIntroCompleteEvent>(PuzzleIntroComplete);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        CollisionCheck(other.gameObject.GetComponent<BubbleModelBehaviour>());
    }
    #endregion

    #region Private Methods
    private void CollisionCheck(BubbleModelBehaviour bubble)
    {
        // A collider without BubbleModelBehaviour gives null and is ignored. Neighbour touches are
        // skipped, so attached bubbles do not pop the leaf.
        if (puzzleIntroComplete && !object.ReferenceEquals(bubble, null) &&
            bubble.Model != this.Model && !Model.IsInvincible &&
            !Model.Neighbors.Contains(bubble.Model))
        {
            ReactionEvent.Dispatch(new PopReaction(Model));
        }
    }
    #endregion
}
