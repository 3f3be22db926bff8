using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Updates a UI.Text component when user state changes.
/// </summary>
[RequireComponent(typeof(Text))]
public abstract class UserStateUITextUpdater : UITextUpdater
{
    protected abstract State.StateHandler StateHandler { get; }
    
    protected override void Start()
    {
        base.Start();
        SetTarget();
        // During a user-state swap this detaches through the base OnDestroy, then reattaches to the new
        // StateHandler when the swap finishes.
        GlobalState.EventService.AddEventHandler<StartUserStateChangeEvent>(OnStartUserStateChange);
        GlobalState.EventService.AddEventHandler<FinishUserStateChangeEvent>(SetTarget);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalState.EventService.RemoveEventHandler<StartUserStateChangeEvent>(OnStartUserStateChange);
        GlobalState.EventService.RemoveEventHandler<FinishUserStateChangeEvent>(SetTarget);
    }

    private void OnStartUserStateChange()
    {
        base.OnDestroy();
    }

    protected virtual void SetTarget()
    {
        // With no user, Target keeps its previous value.
        if(GlobalState.User != null)
        {
            Target = StateHandler;
        }
    }
}
