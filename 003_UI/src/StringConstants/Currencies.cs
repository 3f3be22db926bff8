/*
 * Names for currency keys. Only the initial and regular coin keys are in the valid list, and the
 * starter coins key is left out.
 */
using System.Collections.Generic;

namespace StringConstants
{
    public static class Currencies
    {
        public const string COINS = "coins";

        public const string INITIAL_COINS = "initial_coins";

        public const string FTUE_COINS = "ftue_coins";

        public static readonly List<string> ValidCurrencies = new List<string>
        {
            INITIAL_COINS,
            COINS
        };
    }
}
