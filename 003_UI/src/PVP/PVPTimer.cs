/*
 * Counts down to the end of the PVP event whose ID is cached on Start. The text is redrawn only
 * when the remaining seconds change, and the overridable EndEvent is called once the remainder has
 * stayed at zero.
 */
using Util;

using UnityEngine;
using UnityEngine.UI;

namespace PVP
{
    public class PVPTimer : MonoBehaviour
    {
        public Text timerText;
        private string eventID;
        private long previousRemaining = -1;

        private void Start()
        {
            this.eventID = GlobalState.User.pvp.eventID;
        }

        public void Update()
        {
            long remaining = this.TimeRemaining();
            if (remaining != this.previousRemaining)
            {
                this.previousRemaining = remaining;
                this.timerText.text = DateTimeUtil.ReadableStringForUnixTimestamp(remaining);
            }
            else if (remaining == 0)
            {
                this.EndEvent();

                Destroy(this);
            }
        }

        public virtual void EndEvent()
        {
        }

        public long TimeRemaining()
        {
            long now = DateTimeUtil.GetUnixTime();
            long end = GlobalState.PVPService.Events[this.eventID].endTime / 1000;
            return System.Math.Max(0, end - now);
        }
    }
}
