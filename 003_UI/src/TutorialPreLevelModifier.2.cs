/*
 * On start, finds the spawned pre-level popup by its instance name and deactivates its leaderboard
 * bottom and close button, so the popup must already exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPreLevelModifier : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Transform preLevelPopupRoot = GameObject.Find("PreLevelPopupBirds(Clone)").transform;
        preLevelPopupRoot.Find("LeaderboardAnchor").Find("LeaderboardBottom(Clone)").gameObject.SetActive(false);
        preLevelPopupRoot.Find("PopupContainer").Find("CloseButtonAnchor").gameObject.SetActive(false);
    }
}
