/*
 * Sets the serialized 2D body kinematic in Awake, before any Start runs.
 */
using UnityEngine;

/// <summary>
/// Allows an object to become kinematic (useful when dealing with physics interactions) without losing it's physics
/// </summary>
public class MakeKinematic : MonoBehaviour
{
    [SerializeField] private Rigidbody2D body;

    protected void Awake()
    {
        body.isKinematic = true;
    }
}
