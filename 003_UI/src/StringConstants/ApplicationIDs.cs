/*
 * Holds the application identifier and the push-tracking URL as compile-time string constants.
 */
namespace StringConstants
{
  public static class ApplicationIDs
  {
    public const string APPLICATION_ID = "YOUR_APPLICATION_ID";
    public const string TRACKOPENPUSH_URL = "http://pushtracking.example/save_pushes.php";
  }
}
