/*
 * Shared service for live events: exposes enablement, events by key, the schedule and the current
 * level-up challenge, looks events up by quest type or role, shows them and claims all rewards.
 */
using System.Collections.Generic;
using LiveEvents;
using LiveEvents.Model;
using Questing;
using Rewards.Model;

namespace Service
{
    public interface LiveEventService : Service.SharedService
    {
        bool Enabled { get; }
        bool ShowPopups { get; }
        Dictionary<string, LiveEvent> Events { get; }
        List<ScheduleData> ScheduledEvents { get; }
        LiveEvent CurrentLevelUpChallenge { get; }

        bool CanShowEvents();
        void ShowEvents();
        LiveEvent GetEndOfLevelEvent();
        LiveEvent GetEventByType(QuestType type);
        LiveEvent GetWinStreak();
        void ClaimAllRewards();
    }
}
