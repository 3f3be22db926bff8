// Stand-in for the game's backend client (gs): carries the player state that is being replaced.
using System;
using System.Collections.Generic;

namespace gs
{
    public class StateEventArgs : EventArgs
    {
        public StateEventArgs(IDictionary<string, object> state)
        {
            this.State = state;
        }

        public IDictionary<string, object> State { get; private set; }
    }
}
