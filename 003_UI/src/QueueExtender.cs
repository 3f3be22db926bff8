/*
 * Adds an extra bubble-queue slot and plays the bag animation when an ExtendQueueEvent fires. In a
 * daily challenge it extends at once. Otherwise it sets a flag and extends when the slideout
 * completes. Each event handler runs once and then removes itself.
 */
using UnityEngine;

public class QueueExtender : MonoBehaviour
{
    #region PRIVATE CONST

    private const string ANIM_TRIGGER_NAME = "ShowExtended";

    #endregion

    #region PRIVATE MEMBER VARIABLES

    [SerializeField]
    private BubbleDispenser dispenser;

    [SerializeField]
    private Transform location;

    [SerializeField]
    private SpriteRenderer closedCover;

    [SerializeField]
    private SpriteRenderer openCover;

    [SerializeField]
    private Animator bagAnimator;

    private bool introQueueExtender;

    #endregion

    protected void Start()
    {
        GlobalState.EventService.AddEventHandler<ExtendQueueEvent>(OnExtendQueue);
        GlobalState.EventService.AddEventHandler<Slideout.SlideoutCompleteEvent>(OnSlideoutComplete);
    }

    private void OnExtendQueue()
    {
        GlobalState.EventService.RemoveEventHandler<ExtendQueueEvent>(OnExtendQueue);

        if (GlobalState.DailyChallengeService.IsPlayingDailyChallenge)
        {
            this.ExtendQueue();
        }
        else
        {
            // The deferred extension happens only in OnSlideoutComplete, so this path needs the
            // extend event to arrive before the slideout finishes.
            this.introQueueExtender = true;
        }
    }

    private void OnSlideoutComplete()
    {
        GlobalState.EventService.RemoveEventHandler<Slideout.SlideoutCompleteEvent>(OnSlideoutComplete);

        if (introQueueExtender)
        {
            ExtendQueue();
        }
    }

    public void ExtendQueue()
    {
        this.dispenser.AddLocation(this.location);
        // ExtendQueue is public, so a direct call adds the location and fires the ShowExtended
        // trigger without either event.
        this.bagAnimator.SetTrigger(ANIM_TRIGGER_NAME);
    }
}
