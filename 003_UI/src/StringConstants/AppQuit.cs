/*
 * Holds the two string keys for the app quit popup's title and body.
 */
namespace StringConstants
{
  public static class AppQuit
  {
    public const string QUIT_TITLE = "popup_appquit_title";
    public const string QUIT_BODY = "popup_appquit_body";
  }
}
