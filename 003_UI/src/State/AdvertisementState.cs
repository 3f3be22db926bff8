/*
 * Persists the time of the last pre-level ad, which reads as 0 until it is set, and tests
 * cooldowns against the current Unix time.
 */
using UI;
using UnityEngine;

namespace State
{
	public sealed class AdvertisementState : PersistableStateHandler
	{
		private const string LAST_PRE_LEVEL_AD = "lastPreLevelAd";

		public AdvertisementState()
		{
		}

		public long lastPreLevelAd
		{
			get
			{
				return this.GetValue<long>("lastPreLevelAd", 0L);
			}
			set
			{
				this.SetValue<long>("lastPreLevelAd", value, true);
			}
		}

		/// <summary>
		/// True once length units have passed, e.g. now 1000, timestamp 900, length 100 gives true.
		/// </summary>
		public bool CheckCooldown(long timestamp, int length)
		{
			return Util.DateTimeUtil.GetUnixTime() - timestamp >= length;
		}
	}
}
