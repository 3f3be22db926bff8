/*
 * On Start, finds the spawned pre-level popup by its clone name and hides its leaderboard panel
 * and close button.
 */
using FTUE;
using UnityEngine;

public class TutorialPreLevelModifier : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		var lvlStart = GameObject.Find("PreLevelPopupBirds(Clone)").transform;
		lvlStart.Find("LeaderboardAnchor").Find("LeaderboardBottom(Clone)").gameObject.SetActive(false);
		lvlStart.Find("PopupContainer").Find("CloseButtonAnchor").gameObject.SetActive(false);
	}
}
