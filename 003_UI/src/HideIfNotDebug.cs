/*
 * Deactivates its game object at start in non-debug builds.
 */
using UnityEngine;

public class HideIfNotDebug : MonoBehaviour {

	private void Start ()
	{
		if (!Debug.isDebugBuild)
			gameObject.SetActive(false);
	}
}
