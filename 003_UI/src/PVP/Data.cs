/*
 * Data shapes for PVP events and groups, all marked Serializable, plus empty GameEvent subclasses
 * used as event types and a sprite list that hands out portraits in rotation. PVPEventResponse
 * maps string keys to Event definitions. PVPResponse carries a Group with its users, final rewards
 * and keyed intermediate reward lists, along with reward data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Util;

namespace PVP {
    public class ClaimedFinalRewardEvent : GameEvent {
    }
    public class ClaimedIntermediateRewardEvent : GameEvent {
    }
    public class GroupAssignedEvent : GameEvent {
    }
    public class NewPVPEventAddedEvent : GameEvent {
    }

    [Serializable]
    public class Event {
        public long startTime;
        public long endTime;
        public long minLevel;
        public long groupSize;
        public long endAssignmentTime;
        public List<FinalRewardInfo> finalRewards;
        public List<IntermediateReward> intermediateRewards;
    }

    [Serializable]
    public class FinalReward : RewardInfo {
        public long position;
        public long claimedAt;
        public long ackedAt;
    }

    [Serializable]
    public class FinalRewardInfo : RewardInfo {
        public long to;
        public long from;
    }

    [Serializable]
    public class Group {
        public string id;
        public string bandId;
        public long createdAt;
        public Dictionary<string, User> users;
        public Dictionary<string, FinalReward> finalRewards;
        public Dictionary<string, List<RewardInfo>> intermediateRewards;
        public string timezone;
    }

    [Serializable]
    public class IntermediateReward : RewardInfo {
        public long score;
    }

    public class PortraitList : ScriptableList<Sprite> {
        /// <summary>
        /// The counter grows on each call and the modulo wraps it; with 3 sprites, calls return
        /// items 0, 1, 2, 0. An empty list makes the modulo throw.
        /// </summary>
        private int nextPortrait = 0;

        public Sprite Next() {
            return items[nextPortrait++ % items.Count];
        }
    }

    [Serializable]
    public class PVPEventResponse {
        public Dictionary<string, Event> events;
    }

    [Serializable]
    public class PVPResponse {
        public Group group;
        public long savedAt;
        public long ackedAt;
        public FinalRewardInfo reward;
        public List<RewardInfo> rewards;
    }
}
