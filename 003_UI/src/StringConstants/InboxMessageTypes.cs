/*
 * Lists three inbox message type strings: gift, adminGift and request.
 */
namespace StringConstants
{
  public static class InboxMessageTypes
  {
    public const string GIFT = "gift";
    public const string ADMIN_GIFT = "adminGift";
    public const string REQUEST = "request";
  }
}
