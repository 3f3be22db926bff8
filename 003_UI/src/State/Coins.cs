/*
 * Coin balance stored under "coins". Writes are clamped to zero or more.
 */
using System;
using Analytics.Events;
using Util;

namespace State
{
	public class Coins : StateHandler
	{
		private const string QUANTITY = "quantity";

		public override string Key
		{
			get
			{
				return "coins";
			}
		}

		public long quantity
		{
			get
			{
				// The first read with no stored quantity seeds newUserCoins from config and
				// dispatches the "initial_coins" bonus event. Later reads find the key, so this
				// happens once.
				if (!state.ContainsKey("quantity"))
				{
					SetValue<long>(QUANTITY, (long)SingletonBehaviour<GlobalState>.Instance.Config.purchasables.newUserCoins, true);
					GlobalState.EventService.Dispatch(new BonusReceivedEvent("initial_coins", SingletonBehaviour<GlobalState>.Instance.Config.purchasables.newUserCoins, null, null));
				}
				return GetValue<long>(QUANTITY, (long)SingletonBehaviour<GlobalState>.Instance.Config.purchasables.newUserCoins);
			}
			set
			{
				SetValue<long>("quantity", Math.Max(value, 0L), true);
			}
		}
	}
}
