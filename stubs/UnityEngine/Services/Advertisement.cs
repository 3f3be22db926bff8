// Stand-in for the Unity Ads engine package: UnityEngine.Advertisements (an ad is ready and watched to its end at once;
// a test may make ads unavailable).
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
        /// <summary>Test setting: whether an ad is loaded.</summary>
        public static bool AdLoaded = true;

        public static bool IsReady(string placementId)
        {
            return AdLoaded;
        }

        /// <summary>Plays the ad to its end, or fails when none is ready.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed);
            }
        }
    }
}
