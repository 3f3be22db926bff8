/*
 * Reports load start and load end events for two splash assets once GS initialisation is
 * signalled, then unregisters its handler so the reports are sent once.
 */
using Events = Analytics.Events;

using UnityEngine;

public class SplashScreenTracker : MonoBehaviour

{
    #region CONST

    private const string VELVOVIK_LOGO_ASSET_ID = "velvovik_logo";
    private const string SPLASH_SCREEN_ASSET_ID = "splash_screen";

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
    }

    #endregion

    #region Private Methods

    private void OnGSInitialized()
    {
		GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);
        // Time.time and Time.timeSinceLevelLoad stay fixed within a frame, so each start and end
        // pair carries the same moment. The logo pair is measured from app start and the splash
        // pair from scene load.
        GlobalState.EventService.Dispatch(new Events.ItemLoadStartEvent(VELVOVIK_LOGO_ASSET_ID, Time.time));
        GlobalState.EventService.Dispatch(new Events.ItemLoadStartEvent(SPLASH_SCREEN_ASSET_ID, Time.timeSinceLevelLoad));
        GlobalState.EventService.Dispatch(new Events.ItemLoadEndEvent(VELVOVIK_LOGO_ASSET_ID, Time.time));
        GlobalState.EventService.Dispatch(new Events.ItemLoadEndEvent(SPLASH_SCREEN_ASSET_ID, Time.timeSinceLevelLoad));
    }

    #endregion
}
