/*
 * Applies a layer to an object and all of its descendants, and builds a slash-separated hierarchy
 * path for an object.
 */
using UnityEngine;

public static class GameObjectExtensions {
	/// <summary> Recursively sets gameObject and all of its children to the layer </summary>
	public static void SetLayer(this GameObject currentObject, int layer) {
		currentObject.layer = layer;

		foreach (Transform childTransform in currentObject.transform) {
			childTransform.gameObject.SetLayer(layer);
		}
	}

	/// <summary> Backtrack the game object and return a string of its path </summary>
	public static string PathName(this GameObject currentObject) {
		string pathName = currentObject.name;

		for(Transform parent = currentObject.transform.parent; parent != null; parent = parent.parent) {
			// Prepends each ancestor, so Leaf under Child under Root gives "Root/Child/Leaf".
			pathName = string.Format ("{0}/{1}", parent.name, pathName);
		}

		return pathName;
	}
}
