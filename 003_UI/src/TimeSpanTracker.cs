/*
 * Measures two load durations with stopwatches and dispatches each in milliseconds as a
 * LoadingTimesTrackingEvent. The first runs from Start until the splash buttons are enabled. The
 * second runs from InitPlayTracker until the first map-chunk load or slideout completion. After
 * that map report, the component destroys itself.
 */
using Stopwatch = System.Diagnostics.Stopwatch;
using Events = Analytics.Events;

using UnityEngine;

public class TimeSpanTracker : MonoBehaviour
{
    /// <summary>
    /// Started only by InitPlayTracker, which must run before either map event fires; otherwise the
    /// elapsed read in LoadMapChunks meets null.
    /// </summary>
    private Stopwatch hitPlayFirstSceneTime;
    private Stopwatch gameStartPlayEnabledTime;

    #region MonoBehaviour

    private void Start()
    {
        GlobalState.EventService.Persistent.AddEventHandler<LoadMapChunksEvent>(LoadMapChunks);
        GlobalState.EventService.Persistent.AddEventHandler<Slideout.SlideoutCompleteEvent>(LoadMapChunks);
        GlobalState.EventService.AddEventHandler<EnableSplashButtonsEvent>(EnableSplashButtons);

        // Starting play enabled timer
        gameStartPlayEnabledTime = Stopwatch.StartNew();
    }

    #endregion

    #region Public Methods

    public void InitPlayTracker()
    {
        hitPlayFirstSceneTime = Stopwatch.StartNew();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Handles both event types; removing both handlers first ensures only the earlier of the two
    /// events produces a report.
    /// </summary>
    private void LoadMapChunks()
    {
		// Removing existing handlers
		GlobalState.EventService.RemoveEventHandler<LoadMapChunksEvent>(LoadMapChunks);
		GlobalState.EventService.RemoveEventHandler<Slideout.SlideoutCompleteEvent>(LoadMapChunks);

		// Tracking finish
		GlobalState.EventService.Dispatch(new Events.LoadingTimesTrackingEvent("HitPlay_FirstScene", hitPlayFirstSceneTime.ElapsedMilliseconds));

        // Time span tracking finishing, destroying object
        Destroy(GetComponent<TimeSpanTracker>());
    }

    private void EnableSplashButtons()
    {
        // Stopping first fixes the reported value; for example, buttons enabled 2.5 seconds after
        // Start report 2500.
        gameStartPlayEnabledTime.Stop();

        // Removing existing handlers
        GlobalState.EventService.RemoveEventHandler<EnableSplashButtonsEvent>(EnableSplashButtons);

        // Tracking finish
        GlobalState.EventService.Dispatch(new Events.LoadingTimesTrackingEvent("GameStart_PlayEnabled", gameStartPlayEnabledTime.ElapsedMilliseconds));
    }

    #endregion
}
