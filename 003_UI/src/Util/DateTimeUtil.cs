/*
 * Converts times to seconds since 1970 and runs interval, range and today checks against the
 * current UTC clock.
 */
using System;

namespace Util
{
  public static class DateTimeUtil
  {
    public readonly static DateTime Epoch = new DateTime(1970, 1, 1);

    public static long GetUnixTime() {
      return GetUnixTimeOf(DateTime.UtcNow);
    }

    public static long GetUnixTimeOf(DateTime when) {
      return (long)when.Subtract(Epoch).TotalSeconds;
    }

    public static long GetUnixTimeInMilliseconds() {
      return (long)GetUnixTimeSpan().TotalMilliseconds;
    }

    public static TimeSpan GetUnixTimeSpan() {
      return DateTime.UtcNow.Subtract(Epoch);
    }

    public static long GetNumberOfPassedIntervals(long timeStamp, long interval)
    {
      long timePassed = GetUnixTime() - timeStamp;
      // Integer division truncates: 250 seconds past the stamp with a 100-second interval gives 2.
      // An interval of zero throws.
      return timePassed / interval;
    }

    public static long GetSecondsUntilInterval(long timeStamp, long interval, long count = 1) {
      // Example: stamp 1000, interval 60 and count 2 give the wait until 1120, floored at 0 once
      // that moment has passed.
      return Math.Max(0, timeStamp + count * interval - GetUnixTime());
    }

    public static bool IsToday(long timestamp) {
      return timestamp >= DateTimeUtil.GetUnixTimeOf(DateTime.UtcNow.Date);
    }

    public static bool IsNowInRange(long startDate, long endDate)
    {
      long time = GetUnixTime();
      // The start is exclusive and the end inclusive.
      return startDate < time && time <= endDate;
    }

    public static string ReadableStringForUnixTimestamp(long unixTime)
    {
      // Formats a duration in seconds with its two largest units, so 90061 gives "1d 01h" and 3725
      // gives "01h 02m".
      TimeSpan span = TimeSpan.FromSeconds(unixTime);
      if (span.Days > 0)
      {
        return string.Format("{0:F0}d {1:D2}h", span.Days, span.Hours);
      }
      else if (span.Hours > 0)
      {
        return string.Format("{0:D2}h {1:D2}m", span.Hours, span.Minutes);
      }
      return string.Format("{0:D2}m {1:D2}s", span.Minutes, span.Seconds);
    }
  }
}
