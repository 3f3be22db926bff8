using UnityEngine;

/// <summary>
/// Moves our transform to a registered parent's transform.
/// </summary>
public sealed class MoveToRegisteredParent : BaseMoveToRegisteredTransform
{
	[SerializeField]
	private Vector3 offset;

	public override void Move()
	{
		var parent = GetRegisteredTransform();
		// World position is kept on reparenting, and the offset is then added in world space.
		transform.SetParent(parent, true);
		transform.position += offset;
	}
}
