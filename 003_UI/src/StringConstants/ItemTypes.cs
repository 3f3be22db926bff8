/*
 * Holds the item type strings for hearts, coins and unlimited lives.
 */
namespace StringConstants
{
  public static class ItemTypes
  {
    public const string HEARTS = "hearts";
    public const string COINS = "coins";
    public const string UNLIMITED_LIVES = "unlimited_lives";
  }
}
