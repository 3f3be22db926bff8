/*
 * Holds a single key string, Threshold, for live-event crash data.
 */
namespace StringConstants
{
  public static class LiveEventCrashKeys
  {
    public const string THRESHOLD = "Threshold";
  }
}
