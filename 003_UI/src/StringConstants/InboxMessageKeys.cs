/*
 * Holds the field names of an inbox message. The casing is mixed, for example fromId and
 * requestID, and string comparisons by default are case-sensitive.
 */
namespace StringConstants
{
  public static class InboxMessageKeys
  {
    public const string TIMESTAMP = "timestamp";
    public const string ID = "id";
    public const string FROM_ID = "fromId";
    public const string SUBJECT = "subject";
    public const string DATA = "data";
    public const string TYPE = "type";
    public const string SUB_TYPE = "subType";
    public const string QUANTITY = "quantity";
    public const string IS_FREE = "isFree";
    public const string REQUEST_ID = "requestID";
  }
}
