/*
 * Animation event that swaps the grandparent's Image sprite to the active star sprite set in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarActivator : MonoBehaviour {

	[SerializeField]
	Sprite activeStar = default;


	public void ActivateStar() {
		Image starAnimation = transform.parent.parent.GetComponent<Image>();
		Sprite activeStarSprite = this.activeStar;
		starAnimation.sprite = activeStarSprite;
	}
}
