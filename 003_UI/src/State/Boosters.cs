/*
 * Booster counts stored under "boosters", one long property per booster. Every setter clamps its
 * value to zero or more. The indexer and IsValidBooster find these properties by name through
 * reflection, so a new booster only needs a new public long property.
 */
using System;
using System.Reflection;

namespace State
{
	public class Boosters : StateHandler
	{
		public override string Key
		{
			get
			{
				return "boosters";
			}
		}

		/// <summary>
		/// The name must exactly match a public property name, e.g. "fireworks". Check it with
		/// IsValidBooster first, because an unknown name has no PropertyInfo to get or set.
		/// </summary>
		public long this[string name]
		{
			get
			{
				return (long)GetBoosterPropertyByName(name).GetValue(this, null);
			}
			set
			{
				GetBoosterPropertyByName(name).SetValue(this, value, null);
			}
		}

		public long rainbows
		{
			get
			{
				return this.GetValue<long>("rainbows", 0L);
			}
			set
			{
				// Negative values are stored as 0, e.g. setting -3 stores 0.
				this.SetValue<long>("rainbows", Math.Max(value, 0L), true);
			}
		}

		public long aimline
		{
			get
			{
				return this.GetValue<long>("aimline", 0L);
			}
			set
			{
				this.SetValue<long>("aimline", Math.Max(value, 0L), true);
			}
		}

		public long extended_queue
		{
			get
			{
				return this.GetValue<long>("extended_queue", 0L);
			}
			set
			{
				this.SetValue<long>("extended_queue", Math.Max(value, 0L), true);
			}
		}

		public long fireworks
		{
			get
			{
				return this.GetValue<long>("fireworks", 0L);
			}
			set
			{
				this.SetValue<long>("fireworks", Math.Max(value, 0L), true);
			}
		}

		public long golden_heart
		{
			get
			{
				return this.GetValue<long>("golden_heart", 0L);
			}
			set
			{
				this.SetValue<long>("golden_heart", Math.Max(value, 0L), true);
			}
		}

		public long umbrella
		{
			get
			{
				return this.GetValue<long>("umbrella", 0L);
			}
			set
			{
				this.SetValue<long>("umbrella", Math.Max(value, 0L), true);
			}
		}

		public bool IsValidBooster(string name)
		{
			return GetBoosterPropertyByName(name) != null;
		}

		private PropertyInfo GetBoosterPropertyByName(string name)
		{
			return GetType().GetProperty(name);
		}
	}
}
