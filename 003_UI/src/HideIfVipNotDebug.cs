/*
 * Keeps this object active only when the VIP debug option is on, checked once at Start.
 */
using UnityEngine;

public class HideIfVipNotDebug : MonoBehaviour
{
    private void Start()
    {
        bool vipDebug = GlobalState.Instance.Config.debugOption.vipDebugOn;
        
        this.gameObject.SetActive(vipDebug);
    }
}
