/*
 * Spawns the daily challenge badge into a content container once the player has a current event,
 * and removes it when that event ends. If the service is not enabled or no event ID is set at
 * Start, it waits for the group-assigned event, unsubscribes, and then creates the badge. After a
 * badge is created it listens for the event-ended event to destroy it. OnDestroy removes every
 * handler so none outlive the component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DailyChallenge
{
    public class DailyChallengeBadgeCreator : MonoBehaviour
    {
        [SerializeField]
        GameObject badgePrefab;

        [SerializeField]
        RectTransform contentContainer;

        GameObject badge;

        public string eventID;

        void Start()
        {
            if (GlobalState.DailyChallengeService.Enabled && !string.IsNullOrEmpty((GlobalState.User.dailyChallengeAuxHandler.currentEventID)))
            {
                CreateBadge();
            }
            else
            {
                GlobalState.EventService.AddEventHandler<DailyChallengeGroupAssignedEvent>(OnGroupAssigned);
            }
        }

        void OnGroupAssigned()
        {
            // Unsubscribing before creating means a repeated group assignment cannot spawn a
            // second badge.
            GlobalState.EventService.RemoveEventHandler<DailyChallengeGroupAssignedEvent>(OnGroupAssigned);
            CreateBadge();
        }

        private void CreateBadge()
        {
            // Badges are created only in the normal section; elsewhere nothing is spawned and no
            // end handler is registered.
            if(!GlobalState.Instance.InNormalSection)
            {
                return;
            }
            badge = GameObject.Instantiate(badgePrefab, contentContainer, false);
            var entry = badge.GetComponent<LiveEvents.UI.LiveEventEntry>();
            if(entry != null)
            {
                entry.SetupDailyChallenge();
            }

            GlobalState.EventService.AddEventHandler<DailyChallengeEventEndedEvent>(DestroyBadge);
        }

        void DestroyBadge()
        {
            if (badge != null)
            {
                GlobalState.EventService.RemoveEventHandler<DailyChallengeEventEndedEvent>(DestroyBadge);
                Destroy(badge);
            }
        }

        void OnDestroy()
        {            
            GlobalState.EventService.RemoveEventHandler<DailyChallengeEventEndedEvent>(DestroyBadge);
            GlobalState.EventService.RemoveEventHandler<DailyChallengeGroupAssignedEvent>(OnGroupAssigned);
            GlobalState.EventService.RemoveEventHandler<DailyChallengeNewEventAddedEvent>(CreateBadge);
        }
    }
}
