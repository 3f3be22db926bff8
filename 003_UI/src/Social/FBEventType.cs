/*
 * Names four outcomes: UnknownError, ExpiredToken, Cancelled and Success, with UnknownError as the
 * default 0.
 */
namespace Social
{
  public enum FBEventType
  {
    UnknownError,
    ExpiredToken,
    Cancelled,
    Success,
  }
}
