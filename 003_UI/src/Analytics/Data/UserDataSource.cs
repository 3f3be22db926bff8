/*
 * Supplies user balance analytics: the coin quantity under two keys, a name-to-count map of six
 * named boosters with that count, and each item's quantity in surfaced collectable sets. Every
 * value is read from global state when requested; none comes from the event.
 */
using gs;
using System;
using System.Collections.Generic;
using System.Linq;
using EqualityComparer = System.Collections.Generic.EqualityComparer<int>;
using UserState = Service.UserStateService;

namespace Analytics.Data
{
	public sealed class UserDataSource : BaseAnalyticsDataSource
	{
		private const string HARD_CURRENCY = "hc_bal";
        private const string ITEM_SIZE = "jsize";
        private const string ITEM_BALANCES = "jitem_bal";
        private const string REGULAR_CURRENCY_BALANCE = "regular_curr_balance";
        private const string COLLECTIONS_PIECES = "collections_pieces";

        /// <summary>
        /// Booster names reported under jitem_bal; jsize returns this array's length, so the two
        /// stay consistent when entries change. A duplicate name would make ToDictionary throw.
        /// </summary>
        private readonly string[] boosterProperties = { "rainbows", "aimline", "extended_queue", "fireworks", "golden_heart", "umbrella" };

        private UserState User { get { return GlobalState.User; } }

        [DataProvider(HARD_CURRENCY)]
        [DataProvider(REGULAR_CURRENCY_BALANCE)]
        private object PremiumCurrencyBalance(GameEvent gameEvent) { return User.purchasables.coins.quantity; }

        [DataProvider(ITEM_BALANCES)]
        private object CurrentBalances(GameEvent gameEvent)
        {
            var boosters = User.purchasables.boosters;
            return boosterProperties.ToDictionary(name => name, name => boosters[name]);
        }

        [DataProvider(COLLECTIONS_PIECES)]
	    private object CollectionsPieces(GameEvent gameEvent)
	    {
            var dictionary = new Dictionary<string, int>();
	        // Only sets in the Surfaced state contribute. An item ID found in more than one such
	        // set keeps the last set's quantity, and when no set is surfaced the map is empty.
	        var sets = GlobalState.Collectables.Sets.ToList();

	        foreach (var set in sets)
	        {
	            if (set.State != Collectables.Model.CollectablesSetState.Surfaced) {
	                continue;
	            }
	            foreach (var item in set.Items)
	            {
	            	dictionary[item.ID] = item.CurrentQuantity;
	            }
	        }
	        return dictionary;
	    }

        [DataProvider(ITEM_SIZE)]
        private object BalanceEntryCount (GameEvent gameEvent) { return boosterProperties.Length; }
	}
}
