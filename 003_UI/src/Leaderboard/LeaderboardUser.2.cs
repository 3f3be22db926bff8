using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Util;

namespace Leaderboard
{
    /// <summary>
    /// An entry in a leaderboard response. The rank is shown one higher than stored, so rank 0
    /// displays as the first ordinal.
    /// </summary>
    [Serializable]
    public class LeaderboardUser
    {
        [Serializable]
        public class Display
        {
            public string img;
            public string name;
            public Dictionary<string, object> data;
        }

        public long rank;

        public long score;

        public long secondaryScore;

        public string id;
        public Display display;

        public string OrdinalPosition
        {
            get { return LocalizedStringHelper.GetLocalizedOrdinal(rank + 1); }
        }

        /// <summary>
        /// With no display name, non-social players get "lanvania" followed by the id with its
        /// letters removed, for example "ab12c3" gives "lanvania123". Social players show their raw
        /// id. A null display throws here.
        /// </summary>
        public string GetName()
        {
            string userName = display.name;
            bool isFBPlayer = id.Contains("fb");

            if (string.IsNullOrEmpty(userName))
            {
                if (!isFBPlayer)
                {
                    userName = "lanvania" + Regex.Replace(id, "[A-Za-z]+", string.Empty);
                }
                else
                {
                    userName = id;
                }
            }

            return userName;
        }
    }
}
