/*
 * Handlers for the end of a PVP event. ClaimFinalReward asks the service to claim, and when it
 * answers, closes the popup and fires either the success or the failure events. EndEvent finalizes
 * the event and closes the popup when the service calls back.
 */
using UnityEngine;
using Events = UnityEngine.Events;

using UI.Popup;

namespace PVP
{
    public class PVPRewardClaimer : MonoBehaviour
    {
        [SerializeField]
        private Events.UnityEvent onFinalSuccess;

        [SerializeField]
        private Events.UnityEvent onFinalFail;

        [SerializeField]
        private Popup pvpPoppup;

        public void ClaimFinalReward()
        {
            GlobalState.PVPService.ClaimFinalReward((claimed) =>
            {
                this.pvpPoppup.CloseIgnoringBlockade();
                if (claimed)
                {
                    this.onFinalSuccess.Invoke();
                }
                else
                {
                    this.onFinalFail.Invoke();
                }
            });
        }

        public void EndEvent()
        {
            GlobalState.PVPService.FinalizeEvent(() => this.pvpPoppup.CloseIgnoringBlockade());
        }
    }
}
