/*
 * Converts a DateTime to whole seconds since 1970 UTC. Non-UTC kinds are first converted with
 * ToUniversalTime, which treats local and unspecified times as local.
 */
using System;

namespace System {
	public	static class DateTimeExtensions {
		// Used to track reference unix timestamp epoch
		static readonly DateTime epoch = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		// This is to translate .Net time into a "unix time", or seconds since unix epoch
		public static int UnixTime(this DateTime time) {
			// .Kind will be DateTimeKind.Unspecified if the DateTime was obtained from DateTime.Now
			DateTime utcTime = (time.Kind == DateTimeKind.Utc) ? time : time.ToUniversalTime();
			return (int)(utcTime - epoch).TotalSeconds;
		}
	}
}
