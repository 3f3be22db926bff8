using System.Collections;
using UnityEngine;

namespace Caldevan.Characters {

	/// <summary>
	/// A rescue target: it registers itself with the landing handler, which gives it a landing
	/// spot when the level is loaded, and flies down to that spot when its animation calls
	/// StartFlyDown.
	/// </summary>
	public sealed class WoodstockEventHandler : MonoBehaviour {

		[SerializeField]
		float flyDownDuration = 1f;

		public Vector3 LandingSpot { get; set; }

		/// <summary>
		/// Registers as the loader builds its bubble, before the level's LevelLoadedEvent.
		/// </summary>
		void Awake() {
			GlobalState.EventService.Dispatch(new RegisterRescueTargetEvent(this));
		}

		public void StartFlyDown() {
			StartCoroutine(FlyDown());
		}

		IEnumerator FlyDown() {
			var from = transform.position;
			for (float time = 0f; time < flyDownDuration; time += Time.deltaTime) {
				transform.position = Vector3.Lerp(from, LandingSpot, time / flyDownDuration);
				yield return null;
			}
			transform.position = LandingSpot;
		}
	}
}
