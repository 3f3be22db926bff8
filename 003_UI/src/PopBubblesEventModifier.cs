/*
 * Styling set on a prefab for an event popup. Setup creates the glow and timer prefabs inside the
 * popup's containers and hands the timer's LiveEventUITimer to the popup. SetupProgressBarColor
 * applies the stored colour; STBEventPopup loads this asset by name to tint its bar.
 */
using LiveEvents.UI;
using UnityEngine;
using UnityEngine.UI;

public class PopBubblesEventModifier : MonoBehaviour {
	[SerializeField] private GameObject glowPrefab = null;
	[SerializeField] private GameObject timerPrefab = null;
	[SerializeField] private Color progressBarColor;

	public void Setup(PopBubbleEventPopup popup) {
		GameObject glow = Instantiate(glowPrefab);
		// SetParent keeps the world transform by default, so the local position and scale are
		// reset right after it.
		glow.transform.SetParent(popup.glowContainer);
		glow.transform.localPosition = Vector3.zero;
		glow.transform.localScale = Vector3.one;

		GameObject timer = Instantiate(timerPrefab);
		timer.transform.SetParent(popup.timerContainer);
		timer.transform.localPosition = Vector3.zero;

		LiveEventUITimer liveEventTimer = timer.GetComponent<LiveEventUITimer>();
		popup.SetTimer(liveEventTimer);
	}

	public void SetupProgressBarColor(Image progressBar) {
		progressBar.color = this.progressBarColor;
	}
}
