/*
 * Serializable challenge group state holding nested level-score maps, the group's users and final
 * result info, each keyed by string.
 */
using System.Collections.Generic;

namespace DailyChallenge
{
    [System.Serializable]
    public class DailyChallengeGroup
    {
        public Dictionary<string, Dictionary<string, DailyChallengeLevelScore>> levelScores;
        public Dictionary<string, DailyChallengeUser> users;
        public Dictionary<string, DailyChallengeResultInfo> finalRewards;
    }
}
