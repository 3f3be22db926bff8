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
        // A one-shot flag: it is cleared after the portrait is shown the first time.
        if (GlobalState.PVPService.ShowPortrait)
        {
            this.pvpPortrait.SetActive(true);
            // X is set from the rewards' scale x, not a position, and Z becomes 0.
            this.rewards.transform.localPosition = new Vector3(this.rewards.transform.localScale.x, this.positionRelocator.y);
            GlobalState.PVPService.ShowPortrait = false;
        }
    }
}
