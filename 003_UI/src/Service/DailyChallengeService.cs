/*
 * Shared service for the daily challenge event: the player's user, group and event, remaining
 * time, standings, and many read-write flags that follow play sessions, highscores, popups,
 * quitting and cooldown. It also counts birds rescued per level, reports first plays, and resolves
 * and claims final rewards.
 */
using UnityEngine;
using DailyChallenge;
using System.Collections.Generic;

namespace Service
{
    public interface DailyChallengeService : SharedService
    {
        bool NewlyEnrolled { get; set; }

        DailyChallengeUser User { get; }
        DailyChallengeGroup Group { get; }
        bool Enabled { get; }
        DailyChallengeEvent Event { get; }
        long TimeRemaining { get; }

        List<List<DailyChallengeUser>> Positions { get; }
        Dictionary<string, DailyChallengeEvent> Events { get; }

        void ClaimFinalReward();
        void CalculateFinalRewards();
        Sprite GetPortrait(DailyChallengeUser user);
        bool IsPlayingDailyChallenge { get; set; }

        int CurrentLevel { get; set; }
        int LastLevelPlayed { get; set; }
        int BirdsRescuedThisPlay { get; set; }
        int BirdsRescuedOnPreviousPlay { get; set; }
        bool NewHighscore { get; set; }
        bool IsOnCooldown { get; }
        bool IsQuitting { get; set; }
        bool HasAlreadyLost { get; set; }
        bool EventEnded { get; set; }
        bool ShowEventPopup { get; set; }
        bool ProgressUpdated { get; set; }
        bool EventPopupShowed { get; set; }

        int NumberOfLevels();
        void OnCooldownComplete();
        bool ShouldShowSlideout();
        bool IsCurrentLevelFirstPlay();
        /// <summary>
        /// Omitting user lets the implementation choose whose total to count, since the parameter
        /// defaults to null.
        /// </summary>
        int CurrentLevelTotalBirdsRescued(DailyChallengeUser user = null);
        int CurrentLevelTopBirdsRescued();
        bool IsLevelFirstPlay(int levelIndex);
        /// <summary>
        /// These levelIndex methods generalise the CurrentLevel variants above to any level.
        /// </summary>
        int TotalBirdsRescued(int levelIndex, DailyChallengeUser user = null);
        int TopBirdsRescued(int levelIndex);
        List<DailyChallengeUser> CurrentLevelPositions();
        string LevelBackgroundAssetPath();
        bool HasWonAnyPrize();
        /// <summary>
        /// Rewards won, keyed by string.
        /// </summary>
        Dictionary<string, DailyChallengeRewardInfo> RewardsWon();

        bool RewardsChecked();
    }
}
