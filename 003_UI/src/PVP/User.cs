/*
 * Serializable PVP participant: Progress is currentVal minus initialVal, and ProgressDifference
 * and Position compare it against the PVP service's user and its Positions list.
 */
using System;
using System.Collections.Generic;
using Util;

namespace PVP {
    [Serializable]
    public class User
    {
        public long initialVal;
        public long currentVal;
        public Display display;

        public long Progress { get { return currentVal - initialVal; }}
        public long ProgressDifference { get { return Progress - GlobalState.PVPService.User.Progress; }}
        /// <summary>
        /// IndexOf finds this same instance, since User doesn't override Equals, and returns -1
        /// when absent, so Position is 0 then; otherwise index 0 gives 1.
        /// </summary>
        public long Position { get { return GlobalState.PVPService.Positions.IndexOf(this) + 1; }}
        public string OrdinalPosition { get { return LocalizedStringHelper.GetLocalizedOrdinal(Position); }}


        [Serializable]
        public class Display
        {
            public string image;
            public string name;
            public Dictionary<string, object> data;
        }
    }

}
