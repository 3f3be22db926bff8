/*
 * Base countdown shown as text. Each frame it subtracts the current Unix time in seconds from the
 * end time a subclass supplies, never going below zero. The label changes only when the remaining
 * seconds change. Once zero is seen on two frames in a row, the final events fire and the
 * component removes itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Util;

namespace DailyChallenge
{

    public abstract class DailyChallengeTimer : MonoBehaviour
    {
        [SerializeField] public Text timerText;
        [SerializeField] public UnityEvent finalEvents;

        protected string eventID;

        long previousRemaining = -1;

        protected abstract long GetEndTime();

        void Start()
        {
            // Cached on Start, before the first Update, so subclasses can look up the current
            // event.
            eventID = GlobalState.User.dailyChallengeAuxHandler.currentEventID;
        }

        void Update()
        {
            long remaining = TimeRemaining();
            if (remaining != previousRemaining)
            {
                previousRemaining = remaining;
                if(timerText != null)
                {
                    timerText.text = DateTimeUtil.ReadableStringForUnixTimestamp(remaining);
                }
            }
            else if (remaining == 0)
            {
                if(finalEvents != null)
                {
                    finalEvents.Invoke();
                }
                Destroy(this);
            }
        }

        private long TimeRemaining()
        {
            return Math.Max(0, GetEndTime() - DateTimeUtil.GetUnixTime());
        }
    }
}
