/*
 * Tags a GameObject with a power-up type set in the inspector and exposes it read-only.
 */
using UnityEngine;

public class AssociatedPowerUpType : MonoBehaviour {

	public PowerUps.PowerUpType PowerType => powerType;

	[SerializeField]
	PowerUps.PowerUpType powerType = default;

}
