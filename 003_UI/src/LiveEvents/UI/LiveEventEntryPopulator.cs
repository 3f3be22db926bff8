/*
 * Fills the event list with one entry per showable live event when the scene starts, keeping the
 * entries by key. Entries are destroyed as their events complete. The completion handler is
 * removed once no entries remain or this object is destroyed.
 */
using LiveEvents.Events;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace LiveEvents.UI
{
    public sealed class LiveEventEntryPopulator : MonoBehaviour
    {
        [SerializeField] private RectTransform contentContainer;
        [SerializeField] private GameObject EntryPrefab;

        private Dictionary<string, GameObject> entries = new Dictionary<string, GameObject>();

        private void Start()
        {
            GlobalState.EventService.AddEventHandler<LiveEventCompleteEvent>(OnComplete);
            var eventService = GlobalState.LiveEventService;
            if (eventService.CanShowEvents())
            {
                foreach (var entry in eventService.Events)
                {
                    var activeEvent = entry.Value;
                    // Win events appear only while a level-up challenge is active.
                    if (activeEvent.Definition.type == Questing.QuestType.Win && eventService.CurrentLevelUpChallenge == null)
                    {
                        continue;
                    }
                    
                    // Bank events and events whose time has run out never get an entry; completed
                    // events are also skipped when their definition ends on completion.
                    if (activeEvent.Definition.type != Questing.QuestType.Bank && activeEvent.TimeRemaining > 0)
                    {
                        if(activeEvent.Definition.endOnComplete && activeEvent.Complete)
                        {
                            continue;
                        }
                        
                        SetupBadge(entry.Key, activeEvent);
                    }
                }
            }
        }

        private void SetupBadge(string eventID, LiveEvent activeEvent)
        {
            // Outside the normal section, only side-content events get an entry.
            if(!SingletonBehaviour<GlobalState>.Instance.InNormalSection && activeEvent.Definition.type != Questing.QuestType.SideContent)
            {
                return;
            }
            
            if (activeEvent.Definition.showEventEntry)
            {
                var entry = Instantiate(EntryPrefab, contentContainer, false);
                if (entry != null)
                {
                    // Stored under the Events dictionary key, so OnComplete removes an entry only
                    // when that key equals the completed event's key.
                    entries[eventID] = entry;
                    var popBubbleEntry = entry.GetComponent<LiveEventEntry>();
                    if (popBubbleEntry != null)
                    {
                        popBubbleEntry.SetupLiveEvent(activeEvent);
                    }
                    // A side-content entry is the event's badge: entry on the main map, exit on
                    // the side map; it launches its event by this key.
                    var sideContentBadge = entry.GetComponent<SideContent.UI.SideContentBadgeController>();
                    if (sideContentBadge != null)
                    {
                        sideContentBadge.Setup(eventID);
                    }
                }
            }
        }

        private void OnComplete(LiveEventCompleteEvent gameEvent)
        {
            if (entries.ContainsKey(gameEvent.eventKey))
            {
                var entry = entries[gameEvent.eventKey];
                entries.Remove(gameEvent.eventKey);
                Destroy(entry);
            }
            // The handler is removed once the list is empty, including when a completion arrives
            // and no entries were ever created.
            if (entries.Count == 0)
            {
                GlobalState.EventService.RemoveEventHandler<LiveEventCompleteEvent>(OnComplete);
            }
        }

        private void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<LiveEventCompleteEvent>(OnComplete);
        }
    }
}
