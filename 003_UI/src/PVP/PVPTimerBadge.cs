/*
 * When the countdown ends, queues the leaderboard popup in front. The service's shared Claimed
 * flag ensures it is enqueued only once.
 */
using UI.Popup;

namespace PVP
{
    public class PVPTimerBadge : PVPTimer
    {
        public override void EndEvent()
        {
            this.LaunchPopup();
        }

        public void LaunchPopup()
        {
            if (!GlobalState.PVPService.Claimed)
            {
                GlobalState.PVPService.Claimed = true;
                PopupHelper.EnqueueInFront(PopupType.PVPLeaderboard, false);
            }
        }
    }
}
