// Stand-in for the game's backend client (gs): the server clock, taken from the machine's clock.
using System;

namespace gs
{
    public class ServerTime
    {
        /// <summary>True once the client has reached the server.</summary>
        internal bool Valid { get; set; }

        public DateTime Now
        {
            get { return DateTime.UtcNow; }
        }

        public bool IsClockValid()
        {
            return this.Valid;
        }
    }
}
