// Stand-in for the IronSource ads SDK: its start is logged; rewarded videos are "watched" at once; a test may make them unavailable, capped or skipped.
using System;
using System.Collections.Generic;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedVideo";
}

public class IronSourcePlacement
{
    public IronSourcePlacement(string name)
    {
        this.PlacementName = name;
    }

    public string PlacementName { get; private set; }
}

public class IronSourceError
{
    private readonly int code;
    private readonly string description;

    public IronSourceError(int code, string description)
    {
        this.code = code;
        this.description = description;
    }

    public int getErrorCode()
    {
        return this.code;
    }

    public string getDescription()
    {
        return this.description;
    }
}

public static class IronSourceEvents
{
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action onRewardedVideoAdClosedEvent;

    /// <summary>Drops every handler, so a new run does not reach the services of an earlier one.</summary>
    public static void RemoveAllHandlers()
    {
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdShowFailedEvent = null;
        onRewardedVideoAdClosedEvent = null;
    }

    internal static void Rewarded(string placement)
    {
        if (onRewardedVideoAdRewardedEvent != null)
        {
            onRewardedVideoAdRewardedEvent(new IronSourcePlacement(placement));
        }
    }

    internal static void ShowFailed(IronSourceError error)
    {
        if (onRewardedVideoAdShowFailedEvent != null)
        {
            onRewardedVideoAdShowFailedEvent(error);
        }
    }

    internal static void Closed()
    {
        if (onRewardedVideoAdClosedEvent != null)
        {
            onRewardedVideoAdClosedEvent();
        }
    }
}

public class IronSource
{
    private static readonly IronSource agent = new IronSource();

    public static IronSource Agent
    {
        get { return agent; }
    }

    /// <summary>Test settings: whether a video is loaded, placements that are capped, and whether the viewer skips the video.</summary>
    public bool VideoLoaded = true;
    public readonly HashSet<string> CappedPlacements = new HashSet<string>();
    public bool ViewerSkips;

    public string UserId { get; private set; }

    public bool Initialized { get; private set; }

    public void setUserId(string id)
    {
        this.UserId = id;
    }

    public void init(string appKey, params string[] adUnits)
    {
        this.Initialized = Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0;
        UnityEngine.Debug.Log("IronSource started for user " + this.UserId + " (" + string.Join(", ", adUnits) + ")");
    }

    public void shouldTrackNetworkState(bool track)
    {
    }

    public void validateIntegration()
    {
    }

    public void onApplicationPause(bool paused)
    {
    }

    public bool isRewardedVideoAvailable()
    {
        return this.Initialized && this.VideoLoaded;
    }

    public bool isRewardedVideoPlacementCapped(string placement)
    {
        return this.CappedPlacements.Contains(placement);
    }

    /// <summary>Plays the video: rewarded then closed, or only closed when skipped; fails when none is available.</summary>
    public void showRewardedVideo(string placement)
    {
        if (!this.isRewardedVideoAvailable())
        {
            IronSourceEvents.ShowFailed(new IronSourceError(509, "No ads to show"));
            return;
        }
        if (!this.ViewerSkips)
        {
            IronSourceEvents.Rewarded(placement);
        }
        IronSourceEvents.Closed();
    }
}
