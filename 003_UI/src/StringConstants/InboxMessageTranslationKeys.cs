/*
 * Holds the translation keys for the subjects of heart-gift and heart-request inbox messages.
 */
namespace StringConstants
{
  public static class InboxMessageTranslationKeys
  {
    public const string GIFT_HEARTS_SUBJECT = "popup_inbox_heartreceived";
    public const string REQUEST_HEARTS_SUBJECT = "popup_inbox_heartrequest";
  }
}
