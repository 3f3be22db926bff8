/*
 * Serializable challenge participant with display info: an image, a name and an open-ended data
 * map.
 */
using System.Collections.Generic;
namespace DailyChallenge
{
    [System.Serializable]
    public class DailyChallengeUser
    {
        [System.Serializable]
        public class Display
        {
            public string image;
            public string name;
            public Dictionary<string, object> data;
        }
        public Display display;
    }
}
