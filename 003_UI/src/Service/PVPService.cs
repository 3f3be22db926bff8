/*
 * Shared service for a PVP event: exposes the player's user, group, standings and event, tracks
 * enrolment, claim and portrait flags, updates the score, and claims intermediate and final
 * rewards.
 */
using System;
using System.Collections.Generic;
using PVP;
using UnityEngine;

namespace Service
{
    public interface PVPService : SharedService
    {
        bool NewlyEnrolled { get; set; }

        User User { get; }
        Group Group { get; }
        bool Enabled { get; }
        string EventID { get; }
        PVP.Event Event { get; }
        long TimeRemaining { get; }

        List<User> Positions { get; }
        bool HasIntermediateRewards { get; }
        Dictionary<string, PVP.Event> Events { get; }
        bool Claimed { get; set; }
        bool ShowPortrait { get; set; }

        void UpdateScore();
        void ClaimIntermediateRewards();
        /// <summary>
        /// The final claim and event finalisation report back through callbacks.
        /// </summary>
        void ClaimFinalReward(Action<bool> claimed);
        void FinalizeEvent(Action action);
        UnityEngine.Sprite GetPVPPortrait(User user);
    }
}
