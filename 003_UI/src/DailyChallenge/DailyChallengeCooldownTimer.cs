/*
 * Timer counting down to the end of the current daily challenge cooldown; the stored end time is
 * in milliseconds, so it is divided by 1000 to get seconds.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DailyChallenge
{
    public class DailyChallengeCooldownTimer : DailyChallengeTimer
    {
        protected override long GetEndTime()
        {
            return GlobalState.User.dailyChallengeHandler.current.cooldownEndsAt / 1000;
        }

        public void OnCooldownFinished()
        {
            if(timerText != null)
            {
                timerText.text = "0";
            }
            GlobalState.DailyChallengeService.OnCooldownComplete();
        }
    }
}
