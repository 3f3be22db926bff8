/*
 * Serializable score record for one level, together with the playedAt value.
 */
namespace DailyChallenge
{
    [System.Serializable]
    public class DailyChallengeLevelScore
    {
        public int score;
        public long playedAt;
    }
}
