/*
 * Badge that shows its ready banner when told to, and puts the daily challenge event popup at the
 * front of the popup queue.
 */
using UnityEngine;
using UI.Popup;

namespace DailyChallenge
{
    public class DailyChallengeBadge : MonoBehaviour
    {
        [SerializeField]
        GameObject readyBanner;

        public void OnReady()
        {
            readyBanner.SetActive(true);
        }

        public void LaunchEventPopup()
        {
            PopupHelper.EnqueueInFront(PopupType.DailyChallengeEvent, false);
        }
    }
}
