/*
 * Deactivates the attached game object as soon as Unity calls its Start.
 */
using UnityEngine;

public class DeactivateOnStart : MonoBehaviour {

    public void Start() {
        gameObject.SetActive(false);
    }
}
