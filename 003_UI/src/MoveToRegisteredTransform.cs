/*
 * Each Move call copies the registered transform's current position onto this object, leaving
 * every locked axis at its own value.
 */
using UnityEngine;

/// <summary>
/// Registers a transform for moving. The object will then perpetually move along with the transform
/// (until it's moved again, that is)
/// </summary>
public class MoveToRegisteredTransform : BaseMoveToRegisteredTransform
{
    [SerializeField] private bool lockX;
    [SerializeField] private bool lockY;
    [SerializeField] private bool lockZ;

    public override void Move()
    {
        var registeredTransform = GetRegisteredTransform();
        // A locked axis keeps this object's coordinate, e.g. with only lockY set, target (3,5,0)
        // and own (1,2,0) give (3,2,0).
        transform.position = new Vector3(
            !lockX ? registeredTransform.position.x : transform.position.x,
            !lockY ? registeredTransform.position.y : transform.position.y,
            !lockZ ? registeredTransform.position.z : transform.position.z
        );
    }
}
