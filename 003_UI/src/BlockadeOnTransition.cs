/*
 * Adds or removes a BlockadeComponent on the animated object when a selected transition fires,
 * using the blockade type and action set in the inspector.
 */
using UnityEngine;
using Registry;

public class BlockadeOnTransition : SelectableTransitionBehaviour
{
    [SerializeField]
    private BlockadeType blockadeType;

    [SerializeField]
    private BlockadeAction action;

    protected override void OnSetTransition(Animator animator)
    {
        BlockadeComponent blockade = animator.GetComponent<BlockadeComponent>();
        // Add is skipped if a component already exists, so this never adds a second one; Remove
        // does nothing when none is present.
        if (action == BlockadeAction.Add && blockade == null)
        {
            blockade = animator.gameObject.AddComponent<BlockadeComponent>();
            blockade.Setup(blockadeType);
        }
        else if (action == BlockadeAction.Remove && blockade != null)
        {
            Destroy(blockade);
        }
    }

    private enum BlockadeAction
    {
        Add,
        Remove
    }
}
