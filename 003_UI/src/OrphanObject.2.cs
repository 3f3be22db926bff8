using System.Collections;
using UnityEngine;

/// <summary>
/// Orphans the object after one frame, because some unity components
/// don't like being parented under it (for example, lerping transforms.)
/// Use only if you need to create an empty parent object.
/// </summary>
public class OrphanObject : MonoBehaviour
{
	#region Monobehaviour

	protected void OnEnable()
	{
		StartCoroutine(OrphanSelf());
	}


	protected IEnumerator OrphanSelf()
	{
		// Detaches one frame after every enable and keeps the world position.
		yield return null;
		transform.SetParent(null, true);
	}

	#endregion
}
