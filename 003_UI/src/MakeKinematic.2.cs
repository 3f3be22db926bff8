using UnityEngine;

/// <summary>
/// Sets the rigidbody to kinematic so it doesn't
/// interfere with others.
/// </summary>
public class MakeKinematic : MonoBehaviour
{
	[SerializeField]
	private Rigidbody2D body;

	protected void Awake()
	{
		// body must be assigned. This is set in Awake so it holds before any physics step.
		body.isKinematic = true;
	}
}
