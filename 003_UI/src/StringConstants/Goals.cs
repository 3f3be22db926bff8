/*
 * Holds the names of four objective slideouts, for boss, rope, rescue and daily challenge levels.
 */
namespace StringConstants
{
  public static class Goals
  {
    public const string BOSS_SLIDEOUT_PATH = "ObjectiveSlideoutBoss";
    public const string ROPE_SLIDEOUT_PATH = "ObjectiveSlideoutRope";
    public const string RESCUE_SLIDEOUT_PATH = "ObjectiveSlideoutBirds";
    public const string DAILY_CHALLENGE_SLIDEOUT_PATH = "DailyChallengeObjectiveSlideout";
  }
}
