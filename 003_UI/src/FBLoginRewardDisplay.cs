/*
 * At start, shows the listed objects only while the user has not yet connected Facebook, and hides
 * them otherwise.
 */
using Service;
using UnityEngine;
using Util;

public class FBLoginRewardDisplay : MonoBehaviour
{
    [SerializeField]
    private GameObject[] toToggle;

    private void Start()
    {
        bool fbAlreadyLinked = GlobalState.User.hasConnectedFacebook;
        foreach (GameObject go in toToggle)
        {
            go.SetActive(!fbAlreadyLinked);
        }
    }
}
