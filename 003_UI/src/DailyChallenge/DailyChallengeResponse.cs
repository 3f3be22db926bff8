/*
 * Serializable response holding the challenge group and its ackedAt value.
 */
namespace DailyChallenge
{
    [System.Serializable]
    public class DailyChallengeResponse
    {
        public DailyChallengeGroup group;
        public long ackedAt;
    } 
}
