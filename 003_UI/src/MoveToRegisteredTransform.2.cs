using UnityEngine;

/// <summary>
/// Searches for a static object by key within the world
/// and moves the behaviour's transform to it. Allows the transform to be
/// locked on a per axis basis.
/// </summary>
public class MoveToRegisteredTransform : BaseMoveToRegisteredTransform
{
	/// <summary>
	/// If set to true, the x position of the created enemy will be locked to this transform.
	/// </summary>
	[SerializeField]
	private bool lockX;

	/// <summary>
	/// If set to true, the y position of the created enemy will be locked to this transform.
	/// </summary>
	[SerializeField]
	private bool lockY;

	/// <summary>
	/// If set to true, the z position of the created enemy will be locked to this transform.
	/// </summary>
	[SerializeField]
	private bool lockZ;

	/// <summary>
	/// Only position is copied here. The hierarchy is left unchanged.
	/// </summary>
	public override void Move()
	{
		var registeredTransform = GetRegisteredTransform();
		// A locked axis keeps this transform's own value. Unlocked axes take the registered
		// transform's value.
		transform.position = new Vector3(
			lockX ? transform.position.x : registeredTransform.position.x,
			lockY ? transform.position.y : registeredTransform.position.y,
			lockZ ? transform.position.z : registeredTransform.position.z
		);
	}
}
