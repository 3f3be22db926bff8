/*
 * On Start, if the PVP service's ShowPortrait flag is set, shows the portrait and moves the
 * rewards block to positionRelocator. It then clears the flag, so later Starts skip this until the
 * flag is set again.
 */
using UnityEngine;

public class PVPRewardPortraitHide : MonoBehaviour
{
    [SerializeField]
    private GameObject pvpPortrait;

    [SerializeField]
    private GameObject rewards;

    [SerializeField]
    private Vector3 positionRelocator;

    private void Start()
    {
        if (GlobalState.PVPService.ShowPortrait)
        {
            this.pvpPortrait.SetActive(true);
            // X and Y are taken from the relocator, and Z becomes 0.
            this.rewards.transform.localPosition = new Vector3(this.positionRelocator.x, this.positionRelocator.y);
            GlobalState.PVPService.ShowPortrait = false;
        }
    }
}
