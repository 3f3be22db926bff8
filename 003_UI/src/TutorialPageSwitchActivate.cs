/*
 * Flips its object's active state, reading activeInHierarchy rather than activeSelf.
 */
using UnityEngine;

public class TutorialPageSwitchActivate : MonoBehaviour
{
	public void SwitchGameObjectActivation()
	{
		gameObject.SetActive(!gameObject.activeInHierarchy);
	}
}
