/*
 * Runs the inspector-assigned UnityEvent when the player is on the world of their highest level
 * and trails a group member whose progress already lies in a later world. The check happens once:
 * at Start if the PVP service is enabled, otherwise after the first GroupAssignedEvent. After the
 * events fire, the object deactivates itself when the final reward is claimed.
 */
using Service;
using UI.Map;
using Util;
using UnityEngine;
using UnityEngine.Events;


namespace PVP
{
	public class PVPCatchupActivator : MonoBehaviour
	{
		#region Fields


		[SerializeField] private UnityEvent eventsOnTrigger = null;


		#endregion


		#region Lifecycle


		void Start()
		{
			if (GlobalState.PVPService.Enabled) {
				Initialize();
			} else {
				GlobalState.EventService.AddEventHandler<GroupAssignedEvent>(OnGroupAssigned);
			}
		}


		#endregion

        #region Events

        private void OnGroupAssigned()
		{
			GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(OnGroupAssigned);
			Initialize();
		}

		private void OnClaimedFinalReward()
		{
			gameObject.SetActive(false);
		}

        #endregion

		private void Initialize()
		{
			// Event is still running
			if (GlobalState.PVPService.TimeRemaining > 0) {
				SceneService sceneService = GlobalState.SceneService;
				int userLevel = (int)GlobalState.User.maxLevel;
				int userWorld = MapUtil.WorldForLevel(userLevel);
				// When WorldID is 0, the world is derived from the scene's current map level
				// instead.
				int currentWorld = sceneService.WorldID == 0 ? MapUtil.WorldForLevel(sceneService.MapLevel) : sceneService.WorldID;
				// Currently on the player's current world
				if (currentWorld == userWorld) {
					// Check if the player is behind any other users in the current group
					foreach (User user in GlobalState.PVPService.Positions) {
						// Each member's level is taken as the player's max level plus that
						// member's ProgressDifference, so a max level of 40 and a difference of 6
						// test the world of level 46. The break makes the events fire at most once
						// per check.
						if (MapUtil.WorldForLevel(userLevel + (int)user.ProgressDifference) > userWorld) {
							// Trigger any events provided in this behaviour
							eventsOnTrigger.Invoke();
                            GlobalState.EventService.AddEventHandler<ClaimedFinalRewardEvent>(OnClaimedFinalReward);
                            break;
						}
					}
				}
			}
		}


		#region Lifecycle


		void OnDestroy()
		{
			GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(OnGroupAssigned);
			GlobalState.EventService.RemoveEventHandler<ClaimedFinalRewardEvent>(OnClaimedFinalReward);
		}


        #endregion
    }
}
