/*
 * Holds the names of the UI click sound and the coins-awarded sound.
 */
namespace StringConstants
{
  public static class SoundPaths
  {
    public const string UI_CLICK = "UIClick";
    public const string COINS_AWARDED = "CoinsAwarded";
  }
}
