/*
 * Holds seven booster IDs. Being const, their values are copied into each assembly that uses them,
 * so those assemblies must be rebuilt after a change.
 */
namespace StringConstants
{
  public static class Boosters
  {
    public const string AIMLINE = "aimline";
    public const string RAINBOWS = "rainbows";
    public const string EXTENDED_QUEUE = "extended_queue";
    public const string FIREWORKS = "fireworks";
    public const string GOLDEN_HEART = "golden_heart";
    public const string UNLIMITED_LIVES = "unlimited_lives";
    public const string UMBRELLA = "umbrella";
  }
}
