/*
 * Holds the short keys for the result, error and friends entries of an async response.
 */
namespace StringConstants
{
  public static class AsyncResponseKeys
  {
    public const string RESULT = "r";
    public const string ERROR = "_error";
    public const string FRIENDS = "f";
  }
}
