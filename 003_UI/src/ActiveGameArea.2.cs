/*
 * Marks bubbles as active or inactive by whether they lie inside this object's 2D collider. On
 * enable it box-casts the collider's bounds and activates every non-trigger hit already inside.
 * After that, trigger enter and exit events switch single bubbles on and off. Every change goes
 * through ActivateBubble, which only affects objects tagged Bubble that carry a
 * BubbleModelBehaviour.
 */
using UnityEngine;
using Util;

public class ActiveGameArea : MonoBehaviour
{
  [SerializeField] LayerMask layerMask;

  protected void OnEnable()
  {
    var gameArea = gameObject.GetComponent<Collider2D>().bounds;
    var bubbles = CastingUtil.BoundsBoxCast(gameArea, layerMask.value);

    foreach (var collider in bubbles)
    {
      if (!collider.collider.isTrigger)
      {
        // A hit without a rigidbody is resolved to the collider's own object; otherwise the
        // rigidbody's object is taken as the bubble.
        if (ReferenceEquals(collider.rigidbody, null))
          ActivateBubble(collider.collider.gameObject, true);
        else
          ActivateBubble(collider.rigidbody.gameObject, true);
      }
    }
  }

  protected void OnTriggerEnter2D(Collider2D collider)
  {
    ActivateBubble(collider.attachedRigidbody.gameObject, true);
  }

  protected void OnTriggerExit2D(Collider2D collider)
  {
    // Exits caused by disabling the collider or deactivating its object are ignored, so a bubble
    // switched off inside the area is not marked inactive.
    if (collider.enabled == false ||
        collider.gameObject.activeSelf == false ||
        collider.gameObject.activeInHierarchy == false)
    {
      return;
    }

    ActivateBubble(collider.attachedRigidbody.gameObject, false);
  }

  private void ActivateBubble(GameObject bubble, bool active)
  {
    if (bubble.CompareTag("Bubble"))
    {
      var moddel = bubble.GetComponent<BubbleModelBehaviour>();
      if (moddel != null)
      {
        moddel.Model.Active = active;
        return;
      }
    }
  }
}
