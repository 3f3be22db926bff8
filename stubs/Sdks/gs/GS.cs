// Stand-in for the game's backend client (gs): the entry point, GS.Api.
namespace gs
{
    public static class GS
    {
        private static GSClient api = new GSClient();

        static GS()
        {
            UnityEngine.StandIn.Player.OnReset += Reset;
        }

        public static GSClient Api
        {
            get { return api; }
        }

        /// <summary>
        /// Drops the client and its server model; the next Initialize reads the files again.
        /// </summary>
        public static void Reset()
        {
            api = new GSClient();
        }
    }
}
