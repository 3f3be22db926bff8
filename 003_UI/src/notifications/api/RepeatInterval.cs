/*
 * Lists six repeat units with implicit values from Month 0 to Week 5, so their numbers do not
 * follow unit size.
 */
namespace notifications.api
{
  public enum RepeatInterval
  {
    Month,
    Day,
    Hour,
    Minute,
    Second,
    Week,
  }
}
