/*
 * When the countdown ends, fires finalEvents, then fires either showClaimEvents or showEndEvents
 * depending on whether the PVPLeaderboardBuilderNew on the same GameObject reports a reward for
 * the user. That component must be present.
 */
using Events = UnityEngine.Events;

namespace PVP
{
    using UnityEngine;

    public class PVPTimerLeaderBoard : PVPTimer
    {
        [SerializeField]
        private Events.UnityEvent finalEvents;

        [SerializeField]
        private Events.UnityEvent showClaimEvents;

        [SerializeField]
        private Events.UnityEvent showEndEvents;

        public override void EndEvent()
        {
            this.finalEvents.Invoke();
            
            PVPLeaderboardBuilderNew leaderboardBuilder = this.GetComponent<PVPLeaderboardBuilderNew>();
            if (leaderboardBuilder.userContainsReward)
            {
                this.showClaimEvents.Invoke();
            }
            else
            {
                this.showEndEvents.Invoke();
            }
        }
    }
}
