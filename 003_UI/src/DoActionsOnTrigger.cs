/*
 * Invokes configured UnityEvents when colliders with a matching tag enter or leave this object's
 * trigger.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider2D))]
public class DoActionsOnTrigger : MonoBehaviour {
	[Serializable]
	public struct TriggerInfo {
		public bool triggerOnEnter;
		public string tag;
		public UnityEvent actions;
	}

	#pragma warning disable 0649
	[SerializeField]
	private TriggerInfo[] triggerSettings;
	#pragma warning restore 0649

	void OnTriggerEnter2D(Collider2D otherCollider) {
		TriggerUpdates (otherCollider, true);
	}

	void OnTriggerExit2D(Collider2D otherCollider) {
		// Exits caused by disabling the other collider or deactivating its object are ignored.
		if (!otherCollider.enabled || !otherCollider.gameObject.activeSelf || !otherCollider.gameObject.activeInHierarchy) {
			return;
		}
		TriggerUpdates (otherCollider, false);
	}

	void TriggerUpdates(Collider2D otherCollider, bool entering) {
		foreach (var settings in triggerSettings) {
			// Every matching entry fires, in array order, so one contact can run several event
			// lists.
			if (settings.triggerOnEnter == entering && otherCollider.CompareTag(settings.tag)) {
				settings.actions.Invoke ();
			}
		}
	}
}
