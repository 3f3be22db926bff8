/*
 * Keeps each bubble model's Active flag true while the bubble is inside this object's collider and
 * sets it false when the bubble leaves. On enable, a box cast over the collider's bounds marks the
 * bubbles already inside. After that, trigger enter and exit events keep the flags up to date.
 * Only objects tagged Bubble that carry a BubbleModelBehaviour are changed.
 */
using UnityEngine;
using Util;

public class ActiveGameArea : MonoBehaviour {

    // Inspector

    [SerializeField] private LayerMask layerMask;

    // Behaviour

    protected void OnEnable() {
        Bounds bounds = base.gameObject.GetComponent<Collider2D>().bounds;
        RaycastHit2D[] results = CastingUtil.BoundsBoxCast(bounds, layerMask.value);
        foreach(RaycastHit2D result in results) {
            // Trigger colliders are ignored, so only solid bodies found by the cast count.
            if(!result.collider.isTrigger) {
                // Do not use ?. in Unity, results != null will not work for Rigidbody directly, so we just do a simple reference check
                if(object.ReferenceEquals(result.rigidbody, null)) {
                    // With no Rigidbody2D, the collider's own object is used. Otherwise the object
                    // that owns the Rigidbody2D is used, which may be a parent of the collider.
                    ActivateBubble(result.collider.gameObject, true);
                } else {
                    ActivateBubble(result.rigidbody.gameObject, true);
                }
            }
        }
    }

    protected void OnTriggerEnter2D(Collider2D collider) {
        // Depends on the entering collider having an attached Rigidbody2D, whose object holds the
        // bubble's tag and model.
        ActivateBubble(collider.attachedRigidbody.gameObject, true);
    }

    protected void OnTriggerExit2D(Collider2D collider) {
        // When a level ends, a bubble is destroyed.
        // At that moment the area effector is active and is collecting the layer masks in its area.
        // However it checks if the collider being removed is active, which at the moment the effector's OnTriggerExit2D()
        // is called it's not. It throws a false flag that the bubble was exiting the area, but it was disabled.
        // This is caused by the order of operations, the explosion triggers at this point. We need to make sure that
        // the action we're supposed to take isn't being performed.
        if (!collider.enabled || !collider.gameObject.activeSelf || !collider.gameObject.activeInHierarchy) {
            return;
        }

        ActivateBubble(collider.attachedRigidbody.gameObject, false);
    }

    private void ActivateBubble(GameObject bubble, bool active) {
        // The tag is checked before GetComponent, so objects that are not bubbles are passed over
        // without a lookup.
        if(bubble.CompareTag("Bubble")) {
            BubbleModelBehaviour bubbleComp = bubble.GetComponent<BubbleModelBehaviour>();
            if(bubbleComp != null) {
                bubbleComp.Model.Active = active;
            }
        }
    }
}
