/*
 * Animation event target that spawns the parent BubbleExplode's return items under this object and
 * plays each one's return sequence. The parent is looked up on Start and again on every enable.
 */
using UnityEngine;

public class PowerUpAnimationEvents : MonoBehaviour {

	BubbleExplode parentBubbleExplode;

	public void Start() {
		this.parentBubbleExplode = this.GetComponentInParent<BubbleExplode>();
	}

    public void OnEnable() {
        this.parentBubbleExplode = this.GetComponentInParent<BubbleExplode>();
    }

    public void ItemReturn() {
		if(!ReferenceEquals(this.parentBubbleExplode, null)) {
			foreach (var returnItem in this.parentBubbleExplode.GetReturnItems()) {
				Object.Instantiate(returnItem, this.transform, false).GetComponent<Sequence.PowerUpReturnSequence>().Play();
			}
		}
	}

}
