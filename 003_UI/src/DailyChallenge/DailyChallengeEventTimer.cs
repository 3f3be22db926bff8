/*
 * Timer counting down to the current event's end, converting its millisecond end time to seconds,
 * and broadcasting the event-ended event on completion.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DailyChallenge
{
    public class DailyChallengeEventTimer : DailyChallengeTimer
    {
        protected override long GetEndTime()
        {
            return GlobalState.DailyChallengeService.Events[eventID].endTime / 1000;

        }

        public void OnTimerComplete()
        {
            GlobalState.EventService.Dispatch(new DailyChallengeEventEndedEvent());
        }
    }
}
