/*
 * Shows the VIP time remaining. Once it stays at zero, it fires the configured final events and
 * removes this component.
 */
using Service;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace VIP
{
    public class VIPTimer : MonoBehaviour
    {
        [SerializeField]
        public Text timerText;
        [SerializeField]
        private UnityEngine.Events.UnityEvent finalEvents;

        /// <summary>
        /// Starts at -1 so the first frame always writes the text, even when 0 seconds remain.
        /// </summary>
        private long previousRemaining = -1;

        public void Update()
        {
            long timeRemaining = GlobalState.VIPService.TimeRemaining;

            if (timeRemaining != previousRemaining)
            {
                previousRemaining = timeRemaining;
                timerText.text = DateTimeUtil.ReadableStringForUnixTimestamp(timeRemaining);
            }
            else if (timeRemaining == 0)
            {
                if (finalEvents != null)
                {
                    finalEvents.Invoke();
                }

                // Removes only this component, not its GameObject.
                Destroy(this);
            }
        }
    }
}
