using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base behavior that provides intelligent methods to wait on GlobalState services to be initialized before making use of them.
/// </summary>
public abstract class GSDependentBehaviour : MonoBehaviour
{
    [SerializeField]
    private bool waitForServices = true;
    
    private void Start()
    {
        // An exception from Initialize before gs has started defers it until GSInitializedEvent;
        // one after that is thrown on, as the event has already gone out.
        try
        {
            Initialize();
        }
        catch
        {
            if (gs.GS.Api.Initialized)
            {
                throw;
            }
            GlobalState.EventService.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }
    }

    private void OnGSInitialized()
    {
        // Removed first so that a later GSInitializedEvent does not initialize again.
        GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);

        if (waitForServices)
        {
            // With waitForServices, Initialize runs at the end of the frame the event arrives in
            // instead of immediately.
            Util.FrameUtil.AtEndOfFrame(Initialize);
        }
        else
        {
            Initialize();
        }
    }

    /// <summary>
    /// Inheriting classes should override this method to instantiate anything that requires GlobalState to be initialized. This base function is guaranteed to be safe to call after GlobalState has been initialized.
    /// </summary>
    protected abstract void Initialize();
}
