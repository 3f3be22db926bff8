/*
 * A leaderboard user's rank, score and display data, with helpers for the ordinal position and a
 * fallback name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Util;

namespace Leaderboard
{
	[Serializable]
	public class LeaderboardUser
	{
		public long rank;
		public long score;
		public long secondaryScore;
		public string id;
		public Display display;

		public string OrdinalPosition
		{
			get
			{
				// Rank is zero-based, so a rank of 0 is shown as the first ordinal.
				return LocalizedStringHelper.GetLocalizedOrdinal(rank + 1);
			}
		}

		public string GetName()
		{
			string name = display.name;
			bool isSocial = id.Contains("fb");
			if (string.IsNullOrEmpty(name))
			{
				if (!isSocial)
				{
					// A non-social id with an empty name has its letters stripped: for example,
					// "ab12cd34" becomes "lanvania1234".
					name = "lanvania" + Regex.Replace(id, "[A-Za-z]+", string.Empty);
				}
				else
				{
					name = id;
				}
			}
			return name;
		}

		[Serializable]
		public class Display
		{
			public string img;
			public string name;
			public Dictionary<string, object> data;
		}
	}
}
