/*
 * A counter on the game server that every player adds to. The answer's result holds the new total
 * under "a".
 */
using System;
using gs.data;

namespace Model.AsyncOp
{
    public static class UniversalCounterOp
    {
        public static void Update(string key, long value, Action<AsyncOpResponse> callback)
        {
            gs.GS.Api.counters.Update(key, value, callback);
        }
    }
}
