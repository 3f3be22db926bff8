/*
 * Plays the heart refill sound whenever the observed hearts quantity goes up. The component
 * listens to the user's hearts state and keeps the last quantity to compare each update against.
 * On StartUserStateChangeEvent it drops that listener, and on FinishUserStateChangeEvent it
 * attaches to the new hearts state and re-reads the baseline. Start repeats OnEnable for an
 * enabled component, giving a second try if GlobalState.User was null at the first OnEnable.
 */
using UnityEngine;
using Sound;

/// <summary>
/// Subscribes to user hearts state and plays Sfx when hearts are refilled.
/// </summary>
public class HeartsSfxUpdater : MonoBehaviour
{
    [SerializeField] SoundDefinition HeartRefillSfx;
    private long previousQuantity;
    private Observable target;

    void Start() 
    {
        if (this.enabled) 
        {
            OnEnable();
        }
    }

    void OnEnable()
    {
        //HACK: Sometime it was null from other places.
        if(GlobalState.User != null)
        {
            SetTarget();
            GlobalState.EventService.AddEventHandler<StartUserStateChangeEvent>(DetachTarget);
            GlobalState.EventService.AddEventHandler<FinishUserStateChangeEvent>(SetTarget);
        }
    }

    private void DetachTarget()
    {
        if (target != null)
        {
            target.RemoveListener(ProcessUpdateEvent);
            target = null;
        }
    }
    
    private void SetTarget()
    {
        //HACK: Sometime it was null from other places.
        if(GlobalState.User != null)
        {
            // Removing the old listener first means re-attaching never leaves two listeners on the
            // same state.
            if (target != null)
            {
                target.RemoveListener(ProcessUpdateEvent);
            }
            
            target = GlobalState.User.purchasables.hearts;
            
            if (target != null)
            {
                target.AddListener(ProcessUpdateEvent);
                // The baseline is read at attach time, so attaching to a fuller state does not
                // count as a refill.
                SetInitialCount();
            }
        }
    }

    private void SetInitialCount()
    {
        previousQuantity = ((State.Hearts) target).quantity;
    }
    
    private void ProcessUpdateEvent(Observable passedTarget)
    {
        if (passedTarget != null)
        {
            long currentQuantity = ((State.Hearts) passedTarget).quantity;
            // Only a rise plays the sound: 3 to 4 plays, and 4 to 2 just moves the baseline down.
            if (currentQuantity > previousQuantity)
            {
                PlaySoundEvent.Dispatch(HeartRefillSfx);
            }
            
            previousQuantity = currentQuantity;
        }
    }
    
    /// <summary>
    /// The target reference is kept after disabling. On the next enable, SetTarget removes the
    /// listener before adding it again.
    /// </summary>
    private void OnDisable()
    {
        if (target != null)
        {
            target.RemoveListener(ProcessUpdateEvent);
        }

        if(GlobalState.User != null)
        {
            GlobalState.EventService.RemoveEventHandler<StartUserStateChangeEvent>(DetachTarget);
            GlobalState.EventService.RemoveEventHandler<FinishUserStateChangeEvent>(SetTarget);
        }
    }
}
