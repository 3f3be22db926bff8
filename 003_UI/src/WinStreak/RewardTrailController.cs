/*
 * Moves its object from its starting local position to its parent's origin over secondsToTravel,
 * shaped by translationCurve. It then optionally shows an end effect for endEffectTime and
 * destroys itself 0.1 seconds later.
 */
using System.Collections;
using UnityEngine;

namespace WinStreak {
	public class RewardTrailController : MonoBehaviour {
		[SerializeField] private float secondsToTravel;
		[SerializeField] private AnimationCurve translationCurve;
		[SerializeField] private GameObject endTrailEffect = null;
		[SerializeField] private float endEffectTime;

		private Transform Parent {
			get { return this.transform.parent; }
		}

		private void Start () {
			StartCoroutine(MoveToParent());
		}

		private IEnumerator MoveToParent () {
			// The starting position is read one frame after Start.
			yield return null;

			float runTime = 0;
			
			Vector3 originalPosition = transform.localPosition;
			// The target keeps the original z, so only x and y move toward the parent's origin.
			Vector3 parentPosition = new Vector3(0.0f, 0.0f, originalPosition.z); 

			while (runTime <= secondsToTravel) {
				float elapsedTime = Time.deltaTime;

	            float travelPercentage = runTime / secondsToTravel;
	            // The curve value is capped at 1, and Vector3.Lerp also clamps t to the range 0 to
	            // 1.
	            transform.localPosition = Vector3.Lerp(originalPosition, parentPosition, Mathf.Min(1.0f, translationCurve.Evaluate(travelPercentage)));
	            yield return null;
				// deltaTime is read before the yield, so runTime grows by the duration of the
				// frame that just started.
				runTime += elapsedTime;
			}

			if (endTrailEffect != null) {
				endTrailEffect.SetActive(true);
				yield return new WaitForSeconds(endEffectTime);
			}

			Destroy(gameObject, 0.1f);
		}
	}
}
