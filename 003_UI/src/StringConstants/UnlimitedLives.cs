/*
 * Holds the title key and the success-body key for the unlimited lives popup.
 */
namespace StringConstants
{
  public static class UnlimitedLives
  {
    public const string GETUNLIMITEDLIVES_TITLE = "event_coinstore_ul";
    public const string GETUNLIMITEDLIVES_BODY = "event_coinstore_ul_popup_success";
  }
}
