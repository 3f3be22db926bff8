/*
 * Holds analytics IDs, some of which are string.Format templates: string.Format(POWER_UP,
 * "fireworks") gives "fireworks_power", and EXTRA_MOVES_BOOSTER needs two arguments.
 */
namespace StringConstants
{
  public static class AnalyticsIDs
  {
    public const string EXTRA_MOVES = "oom_extra_moves";
    public const string PURCHASED_POWER_UP_FILL = "coins_{0}_power";
    public const string POWER_UP = "{0}_power";
    public const string EXTRA_MOVES_DISCOUNT = "oom_10moves_{0}off";
    public const string EXTRA_MOVES_BOOSTER = "oom_{0}_{1}off";
    public const string EXTRA_MOVES_BUNDLE_ID = "oom_10moves_{0}_{1}off";
  }
}
