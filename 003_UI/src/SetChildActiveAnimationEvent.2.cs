/*
 * Switches entries of a child list on or off by index through ActivateChild and DeactivateChild.
 * SetChildren replaces the list at runtime, as FireworksTrigger does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class SetChildActiveAnimationEvent : MonoBehaviour {

    [SerializeField] private List<GameObject> children;

    public void ActivateChild(int index) {
        SetChildActive(index, true);
    }

    public void DeactivateChild(int index) {
        SetChildActive(index, false);
    }

    public void SetChildren(List<GameObject> newChildren) {
        children = newChildren;
    }

    private void SetChildActive(int index, bool active) {
        // Null entries are skipped, and a null list only logs a warning with the index and the
        // object's path.
        try {
            if (children[index] != null) {
                children[index].SetActive(active);
            }
        } catch (System.NullReferenceException) {
            Debug.LogWarningFormat("ActivateChildrenAnimationEvent NullReferenceException: index: {0}, object: {1}", index, gameObject.PathName());
        }
    }
}
