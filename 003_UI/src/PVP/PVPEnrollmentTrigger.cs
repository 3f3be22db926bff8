/*
 * Queues the PVP intro and player-matching popups once after the player is newly enrolled in an
 * event, waiting for GroupAssignedEvent if group data isn't loaded yet. Afterwards the component
 * removes itself, while its GameObject stays.
 */
using Analytics.Events;
using Service;
using UI.Popup;
using UnityEngine;

namespace PVP
{
	public class PVPEnrollmentTrigger : MonoBehaviour
	{
		#region Fields


		[SerializeField] private float delay = 0;


		#endregion


		#region Lifecycle

		void Start()
		{
			if (GlobalState.PVPService.NewlyEnrolled) {
				if (GlobalState.PVPService.Enabled) {
					ShowPopups();
				} else {
					GlobalState.EventService.AddEventHandler<GroupAssignedEvent>(OnGroupAssigned);
				}
			} else {
				Destroy(this);
			}
		}


		#endregion


		#region Events


		private void OnGroupAssigned()
		{
			GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(OnGroupAssigned);
			ShowPopups();
		}


		#endregion


		#region Private

		void ShowPopups()
		{
			TaskStartedEvent taskStarted = new TaskStartedEvent(string.Empty, TaskType.PVP);
			GlobalState.EventService.Dispatch(taskStarted);

            // Clearing the flag before queuing keeps any later instance of this trigger from
            // showing the same popups a second time.
            GlobalState.PVPService.NewlyEnrolled = false;
			PopupHelper.EnqueueWithDelay(delay, new PopupConfig() { Type = PopupType.PVPIntro });
			PopupHelper.EnqueueWithDelay(delay, new PopupConfig() { Type = PopupType.PVPMatchingPlayers });

			Destroy(this);
		}


		#endregion


		#region Lifecycle

        private void OnDestroy()
        {
			GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(OnGroupAssigned);
        }


		#endregion
	}
}
