/*
 * Leaf bubble attachments that use a serialized trigger collider, set its radius as requested, and
 * ignore trigger enter and exit.
 */
using UnityEngine;

public class LeafBubbleAttachments : BubbleAttachments
{
    [SerializeField] private CircleCollider2D touchTrigger;

    protected override CircleCollider2D TouchTrigger
    {
        get { return touchTrigger; }
        // Assignment throws, so the base class cannot replace the serialized collider.
        set { throw new System.AccessViolationException(); }
    }

    protected override void SetupTriggerCollider(float triggerRadius)
    {
        this.TouchTrigger.radius = triggerRadius;
    }

    protected override void OnTriggerEnter2D(Collider2D otherCollider)
    {
        //do nothing
    }

    protected override void OnTriggerExit2D(Collider2D otherCollider)
    {
        //do nothing
    }
}
