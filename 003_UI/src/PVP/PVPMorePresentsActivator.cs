/*
 * Fires inspector-assigned UnityEvents when the player is viewing their own world and some
 * intermediate reward's score, added to the player's max level, falls in a later world. Once the
 * final reward is claimed, it turns its GameObject off. It waits for GroupAssignedEvent when the
 * PVP service is not yet enabled.
 */
using Events = UnityEngine.Events;

namespace PVP
{
    using Service;

    using UnityEngine;

    using UI.Map;

    public class PVPMorePresentsActivator : MonoBehaviour
    {
        [SerializeField]
        private Events.UnityEvent eventsOnTrigger;

        private void Start()
        {
            if (GlobalState.PVPService.Enabled)
            {
                this.Initialize();
            }
            else
            {
                GlobalState.EventService.AddEventHandler<GroupAssignedEvent>(this.OnGroupAssigned);
            }
        }

        private void OnGroupAssigned()
        {
            GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(this.OnGroupAssigned);
            this.Initialize();
        }

        private void Initialize()
        {
            if (GlobalState.PVPService.TimeRemaining > 0)
            {
                SceneService scene = GlobalState.SceneService;
                int level = (int)GlobalState.User.maxLevel;
                int userWorld = MapUtil.WorldForLevel(level);
                // When the scene's WorldID is 0, the world is derived from its MapLevel instead.
                int currentWorld = scene.WorldID == 0 ? MapUtil.WorldForLevel(scene.MapLevel) : scene.WorldID;

                if (currentWorld == userWorld)
                {
                    foreach (IntermediateReward reward in GlobalState.PVPService.Event.intermediateRewards)
                    {
                        // Here the reward score serves as a level offset. The first reward that
                        // reaches past the player's world fires the events, and break stops them
                        // from firing again for later rewards.
                        if (MapUtil.WorldForLevel(level + (int)reward.score) > userWorld)
                        {
                            this.eventsOnTrigger.Invoke();
                            // This handler is removed when the object is destroyed.
                            GlobalState.EventService.AddEventHandler<ClaimedFinalRewardEvent>(this.OnClaimedFinalReward);
                            break;
                        }
                    }
                }
            }
        }

        private void OnClaimedFinalReward()
        {
            this.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(this.OnGroupAssigned);
            GlobalState.EventService.RemoveEventHandler<ClaimedFinalRewardEvent>(this.OnClaimedFinalReward);
        }
    }
}
