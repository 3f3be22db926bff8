/*
 * Switches the configured objects and behaviours on or off as colliders with a matching tag touch
 * this object's trigger. Entering or staying applies one state, and leaving applies the opposite.
 */
using UnityEngine;
using Util;

/// <summary> Enables or disables the configured objects and behaviours
/// when a collider with the matching tag enters or leaves the trigger. </summary>
[RequireComponent(typeof(Collider2D))]
public class DisablePartsOnTrigger:MonoBehaviour {

	#pragma warning disable 0649
	[SerializeField]
	private string matchTag;
	[SerializeField]
	[Tooltip("Disable children on trigger enter, else on exit")]
	private bool disableOnEnter = false;
	[SerializeField]
	private Behaviour[] behavioursToDisable;
	[SerializeField]
	private GameObject[] objectsToDisable;
	#pragma warning restore 0649

	void OnTriggerEnter2D(Collider2D otherCollider) {
		if (otherCollider.CompareTag(matchTag)) {
			// With disableOnEnter false, entering enables the parts and leaving disables them;
			// setting it true reverses both.
			ChangeChildren(!disableOnEnter);
		}
	}

	void OnTriggerStay2D(Collider2D otherCollider) {
		// OnTriggerEnter2D is not always called after enabling a collider:
		// https://issuetracker.unity3d.com/issues/ontriggerenter2d-is-not-called-after-enabling-collider
		// The workaround is to use OnTriggerStay2D as well.
		if (otherCollider.CompareTag(matchTag)) {
			ChangeChildren(!disableOnEnter);
		}
	}

	void OnTriggerExit2D(Collider2D otherCollider) {
		// Leaving is ignored when the other collider was disabled or its object deactivated, so
		// switching it off does not count as an exit.
		if (!otherCollider.enabled || !otherCollider.gameObject.activeSelf || !otherCollider.gameObject.activeInHierarchy) {
			return;
		}
		if (otherCollider.CompareTag(matchTag)) {
			ChangeChildren(disableOnEnter);
		}
	}

	/// <summary>
	/// Behaviour entries that are null are skipped.
	/// </summary>
	void ChangeChildren(bool state) {
		GameObjectUtil.SetActive(objectsToDisable, state);
		foreach (var behaviour in behavioursToDisable) {
			if (behaviour != null) {
				behaviour.enabled = state;
			}
		}
	}
}
