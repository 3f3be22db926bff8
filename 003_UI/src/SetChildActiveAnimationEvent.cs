/*
 * Lets animation events switch GameObjects listed in the inspector on or off by list index;
 * SetChildren swaps the list at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetChildActiveAnimationEvent : MonoBehaviour {

	[SerializeField]
	List<GameObject> children;

	public void ActivateChild(int index) {
		SetChildActive(index, true);
	}

	public void DeactivateChild(int index) {
		SetChildActive(index, false);
	}

	public void SetChildren(List<GameObject> newChildren) {
		this.children = newChildren;
	}

	void SetChildActive(int index, bool active) {
		// Null entries are skipped. A null list is caught and logged with the object's path, while
		// an index outside the list is not caught.
		try {
			if (children[index] != null) {
				children[index].SetActive(active);
			}
		} catch (System.NullReferenceException) {
			Debug.LogWarningFormat("ActivateChildrenAnimationEvent NullReferenceException: index: {0}, object: {1}", index, this.gameObject.PathName());
		}
	}

}
