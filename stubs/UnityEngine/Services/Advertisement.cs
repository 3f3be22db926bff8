// Stand-in for the Unity Ads engine package: UnityEngine.Advertisements. An ad is ready and watched to its end at
// once; a test may make ads unavailable (then none is ready and showing fails).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed = 0,
        Skipped = 1,
        Finished = 2
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static Advertisement()
        {
            StandIn.Player.OnReset += () => Available = true;
        }

        /// <summary>Whether ads can be had (a test may set it false).</summary>
        public static bool Available { get; set; } = true;

        public static bool IsReady(string placementId)
        {
            return Available;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(Available ? ShowResult.Finished : ShowResult.Failed);
            }
        }
    }
}
