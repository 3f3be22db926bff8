/*
 * Plays the unlock for the MapWorld above this object. On CheckWorldUnlockEvent it checks whether
 * the user's max level falls within that world and the configured max level reaches its first
 * level. If so, it unfreezes the LockedWorldBubble children, flies them off and then dispatches
 * MovePlayerAvatarEvent. If the event arrives before Start has collected the bubbles, the unlock
 * is queued and Start runs it. Otherwise, trigger contact with "Wall" colliders unfreezes the
 * bubbles on enter and freezes them again on exit.
 */
using System.Collections;
using UnityEngine;

public class UnlockWorld : MonoBehaviour
{
    [SerializeField] private float duration;
    [SerializeField] private float flyOffDelay;

    private LockedWorldBubble[] bubbles;

    private MapWorld world;

    /// <summary>
    /// Set when the unlock begins after Start, so FinishSetup does not freeze bubbles that are
    /// already flying.
    /// </summary>
    private bool flyOffStarted = false;
    /// <summary>
    /// Set when the unlock event arrives before Start has filled bubbles.
    /// </summary>
    private bool flyOffQueued = false;

    #region Unlock World
    
    private void Awake()
    {
        world = GetComponentInParent<MapWorld>();
        if(world != null)
        {
            GlobalState.EventService.AddEventHandler<CheckWorldUnlockEvent>(CheckForUnlock);
        }
    }

    private void Start()
    {
        if (world != null)
        {
            bubbles = GetComponentsInChildren<LockedWorldBubble>(true);

            if (flyOffQueued)
            {
                StartCoroutine(UnlockAndMoveAvatar());
            }
            else
            {
                // Freezes the bubbles at the end of the frame, unless an unlock started before
                // then.
                Util.FrameUtil.AtEndOfFrame(FinishSetup);
            }
        }
    }

    private void FinishSetup()
    {
        Freeze(!flyOffStarted);
    }

    private void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<CheckWorldUnlockEvent>(CheckForUnlock);
    }

    private void CheckForUnlock()
    {
        // A one-shot handler: later CheckWorldUnlockEvents are ignored whatever the outcome.
        GlobalState.EventService.RemoveEventHandler<CheckWorldUnlockEvent>(CheckForUnlock);
        var maxLevel = GlobalState.User.maxLevel;
        if (maxLevel >= world.MapData.MinLevel && maxLevel <= world.MapData.MaxLevel
            && Util.SingletonBehaviour<GlobalState>.Instance.Config.level.maxLevel >= world.MapData.MinLevel)
        {
            // A null bubbles array means Start has not run yet.
            if (bubbles == null)
            {
                flyOffQueued = true;
            }
            else
            {
                flyOffStarted = true;
                StartCoroutine(UnlockAndMoveAvatar());
            }
        }
    }

    private IEnumerator UnlockAndMoveAvatar()
    {
        // Waits one frame before clearing the avatar and starting the delay.
        yield return null;
        
        GlobalState.EventService.Dispatch(new AvatarClearNewMapEvent());
        
        yield return new WaitForSeconds(flyOffDelay);
        Freeze(false);
        
        foreach (var bubble in bubbles)
        {
            bubble.StartFlyOff(duration);
        }
        
        yield return new WaitForSeconds(duration);
        
        GlobalState.EventService.Dispatch(new MovePlayerAvatarEvent());
    }
    
    #endregion

    #region Snap To Trigger
    
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.CompareTag("Wall"))
        {
            Freeze(false);
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        // Ignores exits caused by a wall being disabled or deactivated, so only real movement out
        // of a wall refreezes the bubbles.
        if (!collider.enabled || !collider.gameObject.activeSelf || !collider.gameObject.activeInHierarchy)
        {
            return;
        }
       
        if (collider.CompareTag("Wall"))
        {
            Freeze(true);
        }
    }
    
    #endregion

    #region Freeze Balls

    private void Freeze(bool state)
    {
        // Before Start collects the bubbles this does nothing.
        if (bubbles != null)
        {
            for (int i = 0, imax = bubbles.Length; i < imax; ++i)
            {
                bubbles[i].Freeze(state);
            }
        }
    }
    
    #endregion
}
