/*
 * Reports the fist's trigger contacts to subscribers. Only solid colliders or triggers on layer 11
 * count. It also exposes the fist collider, which is used to position the explosion.
 */
using UnityEngine;


public class BoxingGlovePunchDetector : MonoBehaviour
{    
    [SerializeField]
    private CircleCollider2D fistCollider;

    public event System.Action<Collider2D> OnGloveHitCallback;

    public CircleCollider2D FistCollider
    {
        get { return fistCollider; }
    }

    private void OnTriggerEnter2D(Collider2D targetCollider)
    {
        if (targetCollider.gameObject.layer == 11 || !targetCollider.isTrigger)
        {
            if (OnGloveHitCallback != null)
            {
                OnGloveHitCallback(targetCollider);
            }
        }
    }
}
