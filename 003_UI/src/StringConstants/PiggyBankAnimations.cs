/*
 * Holds nine piggy bank animation names: idle, full and inactive, two last-chance states, and
 * boom, coin fill, coin bounce and puff.
 */
namespace StringConstants
{
  public static class PiggyBankAnimations
  {
    public const string IDLE = "PiggyIdle";
    public const string FULL = "PiggyFull";
    public const string INACTIVE = "PiggyInactive";
    public const string BOOM = "PiggyBoom";
    public const string LAST_CHANCE_IDLE = "PiggyLastChanceIdle";
    public const string LAST_CHANCE_FULL = "PiggyLastChanceFull";
    public const string COIN_FILL = "PiggyCoinFill";
    public const string COIN_BOUNCE = "PiggyCoinsBounceOff";
    public const string PUFF = "PiggyPuff";
  }
}
