/*
 * On Start, applies the configured sorting layer and order to this object's MeshRenderer, and does
 * nothing when none is attached.
 */
using UnityEngine;

public class SortOrderSetter : MonoBehaviour
{
	[SerializeField]
	private int SortingOrder;
	[SerializeField]
	private string SortingLayerName = "Default";

	// Use this for initialization
	void Start ()
	{
		MeshRenderer mesh = this.GetComponent<MeshRenderer>();
		if (mesh) {
			mesh.sortingLayerName = SortingLayerName;
			mesh.sortingOrder = SortingOrder;
		}
	}
}
