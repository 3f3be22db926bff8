/*
 * Reparents this object under the registered transform, keeping its world position, then adds the
 * offset in world space.
 */
using UnityEngine;

public sealed class MoveToRegisteredParent : BaseMoveToRegisteredTransform
{
    [SerializeField] private Vector3 offset;

    public override void Move()
    {
        var parent = GetRegisteredTransform();
        transform.SetParent(parent, true);
        transform.position += offset;
    }
}
