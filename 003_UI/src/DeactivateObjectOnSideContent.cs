/*
 * On Start, deactivates its object unless the current game section is Normal.
 */
using UnityEngine;

public class DeactivateObjectOnSideContent : MonoBehaviour
{
	private void Start ()
	{
		gameObject.SetActive(GlobalState.Instance.CurrentGameSection == GameSection.Normal);
	}
}
