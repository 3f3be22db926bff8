/*
 * Jitters a camera's local x and y by up to magnitude each frame for duration seconds, then
 * restores its position; overlapping shakes are counted so they share one saved position.
 */
namespace Caldevan.BossMode {
	using UnityEngine;
	using System.Collections;
	
	public sealed class ScreenShake : MonoBehaviour {
		[SerializeField] Camera cameraToShake = null;
		[SerializeField] float duration = 0;
		[SerializeField] float magnitude = 0;
	
		Vector3 originalPosition;
		int activeShakes;
	
		public void StartScreenShake() {
			StartCoroutine(ShakeRoutine());
		}
	
		// if shake routine is in progress, make sure we reset the camera when destroyed
		void OnDestroy() {
			if(activeShakes > 0) {
				cameraToShake.transform.localPosition = originalPosition;
			}
		}
	
		IEnumerator ShakeRoutine() {
			var cameraTransform = cameraToShake.transform;
			// Only the first concurrent shake saves the position, so a later one doesn't capture
			// an already shaken spot.
			if(activeShakes++ == 0) {
				originalPosition = cameraTransform.localPosition;
			}
	
			var timer = 0.0f;
			while(timer < duration) {
				timer += Time.deltaTime;
				cameraTransform.localPosition = new Vector3(originalPosition.x + Random.Range(-magnitude, magnitude), originalPosition.y + Random.Range(-magnitude, magnitude), originalPosition.z);
				yield return null;
			}
    		// Only the last shake to finish restores it.
    		if(--activeShakes == 0) {
    			cameraTransform.localPosition = originalPosition;
    		}
		}
	}
}
