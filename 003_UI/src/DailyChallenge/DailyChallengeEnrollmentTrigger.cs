/*
 * Shows the daily challenge intro popup once after the player is newly enrolled, then removes
 * itself. If the service is enabled at Start it acts at once; otherwise it first waits for the
 * group-assigned event.
 */
using UnityEngine;
using UI.Popup;

namespace DailyChallenge
{
    public class DailyChallengeEnrollmentTrigger : MonoBehaviour
    {
        private void Start()
        {
            if (GlobalState.DailyChallengeService.Enabled)
            {
                if (GlobalState.DailyChallengeService.NewlyEnrolled)
                {
                    ShowPopups();
                }
                else
                {
                    Destroy(this);
                }
            }
            else
            {
                GlobalState.EventService.AddEventHandler<DailyChallengeGroupAssignedEvent>(OnGroupAssigned);
            }
        }

        void OnGroupAssigned()
        {
            GlobalState.EventService.RemoveEventHandler<DailyChallengeGroupAssignedEvent>(OnGroupAssigned);
            ShowPopups();
        }

        private void ShowPopups()
        {
            if (GlobalState.DailyChallengeService.NewlyEnrolled)
            {
                // Clearing the flag before queueing keeps the intro from being shown again on a
                // later Start.
                GlobalState.DailyChallengeService.NewlyEnrolled = false;

                GlobalState.PopupService.EnqueueIfNotExist(new GenericPopupConfig {
                    Type = PopupType.EventIntroDailyChallenge,
                    Priority = PopupPriority.Low
                });
            }
            // The component is removed whether or not a popup was queued.
            Destroy(this);
        }

        void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<DailyChallengeGroupAssignedEvent>(OnGroupAssigned);
        }
    }
}
