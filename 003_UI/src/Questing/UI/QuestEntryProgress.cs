/*
 * Shows a quest's text and its "progress/target" count, then animates a fill bar from empty up to
 * the progress ratio over fillDurationSeconds while a particle effect slides across the bar's
 * width. Setup must store the quest before Start launches FillProgress, because the coroutine
 * reads it. While the animation runs, the component registers itself in GlobalState.Blockade as an
 * Input blockade. It removes itself when the fill finishes, or in OnDestroy if the object goes
 * away while the animation was started.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Questing.UI
{
	public class QuestEntryProgress : MonoBehaviour, Registry.Blockade
	{
		[SerializeField]
		private Text questText;

		[SerializeField]
		private Text progressText;

		[SerializeField]
		private Image progressFill;

		[SerializeField]
		private ParticleSystem fillParticles;

		[SerializeField]
		private float fillDurationSeconds;

		[SerializeField]
		private Image completeIcon;

		private Quest quest;

		private Coroutine fillProgressCoroutine;

		public Registry.BlockadeType BlockadeType
		{
			get { return Registry.BlockadeType.Input; }
		}

		public void Setup(Quest quest)
		{
			this.quest = quest;
			questText.text = quest.ToString();
			progressText.text = GetProgressString(quest);
			// The bar always starts empty here, and FillProgress grows it to the real ratio.
			progressFill.fillAmount = 0f;
			completeIcon.gameObject.SetActive(quest.Complete);
		}

		private void Start()
		{
			// The handle is kept so OnDestroy can tell whether the animation was ever started.
			fillProgressCoroutine = StartCoroutine(FillProgress());
		}

		private string GetProgressString(Quest quest)
		{
			// For example, Progress 3 and Target 5 give "3/5".
			return string.Format("{0}/{1}", quest.Progress.ToString(), quest.Target.ToString());
		}

		private void OnDestroy()
		{
			if(fillProgressCoroutine != null)
			{
				// Stopping the coroutine before removing the blockade keeps an object destroyed
				// mid-fill from leaving its entry registered.
				StopAllCoroutines();
				GlobalState.Blockade.Remove(this);
			}
		}

		private IEnumerator FillProgress()
		{
			GlobalState.Blockade.Add(this);

			float time = 0f;
			// This uses float division, so Progress 3 and Target 5 give 0.6.
			float targetFill = (float)quest.Progress / (float)quest.Target;

			fillParticles.transform.localPosition = progressFill.transform.localPosition;
			fillParticles.gameObject.SetActive(true);
			fillParticles.Play();

			Vector3 fillEndPosition = fillParticles.transform.localPosition;
			// The particles start at the bar's local position and travel right by the bar's width.
			fillEndPosition.x += (progressFill.transform as RectTransform).sizeDelta.x;

			while(time < fillDurationSeconds)
			{
				time += Time.deltaTime;
				float elapsed = time / fillDurationSeconds;

				// Each frame lerps from the current fill toward the target by a growing fraction,
				// so the bar moves fast at first and then slows. With a 1 s duration, 0.25 s
				// frames and a target of 0.6, it reaches 0.15 after the first frame and 0.375
				// after the second. It lands on 0.6 once elapsed reaches 1.
				progressFill.fillAmount = Mathf.Lerp(progressFill.fillAmount, targetFill, elapsed);

				Vector3 newPosition = fillParticles.transform.localPosition;
				newPosition.x = Mathf.Lerp(newPosition.x, fillEndPosition.x, elapsed);

				fillParticles.transform.localPosition = newPosition;
				yield return null;
			}

			// The final value is set directly, which also covers a duration of zero or less, where
			// the loop never runs.
			progressFill.fillAmount = targetFill;
			fillParticles.gameObject.SetActive(false);
			GlobalState.Blockade.Remove(this);
		}
	}
}
