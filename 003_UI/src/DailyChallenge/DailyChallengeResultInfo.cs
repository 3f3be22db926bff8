/*
 * Serializable result record with a claimedAt value and reward info per level, keyed by string.
 */
using System.Collections.Generic;

namespace DailyChallenge
{
    [System.Serializable]
    public class DailyChallengeResultInfo
    {
        public long claimedAt;
        public Dictionary<string, DailyChallengeRewardInfo> levels;
    }
}
