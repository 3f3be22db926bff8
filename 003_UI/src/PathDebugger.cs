/*
 * Each frame, draws a velocity ray from the shot bubble and an X at the hit location that
 * BubbleSnap held at Start.
 */
using UnityEngine;

public class PathDebugger : MonoBehaviour
{
    #region Members

    private Rigidbody2D rigidBody;
    private BubbleSnap bubbleSnap;
    /// <summary>
    /// The two offsets give the X's diagonals, reaching 0.25 on each axis from the hit point.
    /// </summary>
    private static Vector3 offset = new Vector3(0.25f, 0.25f);
    private static Vector3 staggeredOffset = new Vector3(0.25f, -0.25f);
    private Vector3 hitLocation;

    #endregion
    #region Unity Lifecycle

    protected void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        bubbleSnap = GetComponent<BubbleSnap>();
        // Read once, so later changes to the hit location are not drawn.
        hitLocation = bubbleSnap.HitLocation;
    }

    protected void Update()
    {
        Debug.DrawRay(transform.position, transform.InverseTransformDirection(rigidBody.velocity));
        Debug.DrawLine(hitLocation + offset, hitLocation - offset);
        Debug.DrawLine(hitLocation + staggeredOffset, hitLocation - staggeredOffset); 
    }
    #endregion
}
