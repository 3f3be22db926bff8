using System.Collections;
using System.Collections.Generic;
using Model;
using Registry;
using UnityEngine;

/// <summary>
/// Base of the camera pans. When a level is loaded and whenever the next bubble is ready, the game
/// view (the camera and the launcher) is moved if the board allows it; input is blocked while it
/// moves. The board's bubbles "touch" the view when the lowest of them hangs below touchLine.
/// </summary>
public abstract class BaseMoveCamera : MonoBehaviour, Blockade
{
    [SerializeField]
    protected List<GameObject> disableOnMove = new List<GameObject>();

    [SerializeField]
    protected float startDelay;

    [SerializeField]
    protected GameObject gameView;

    /// <summary>
    /// World units a second.
    /// </summary>
    [SerializeField]
    protected float panSpeed = 4f;

    /// <summary>
    /// A line in the game view that the board's lowest bubble must stay above.
    /// </summary>
    [SerializeField]
    protected Transform touchLine;

    private Coroutine moving;

    public BlockadeType BlockadeType { get { return BlockadeType.Input; } }

    protected abstract bool CanMove { get; }

    protected abstract IEnumerator MoveGameView();

    protected virtual void Start()
    {
        GlobalState.EventService.AddEventHandler<LevelLoadedEvent>(this.Move);
        GlobalState.EventService.AddEventHandler<ReadyForNextBubbleEvent>(this.Move);
    }

    protected virtual void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<LevelLoadedEvent>(this.Move);
        GlobalState.EventService.RemoveEventHandler<ReadyForNextBubbleEvent>(this.Move);
        GlobalState.Blockade.Remove(this);
    }

    /// <summary>
    /// True when a live board bubble hangs below the touch line.
    /// </summary>
    protected bool IsTouchingBubbles()
    {
        LevelLoader loader = FindObjectOfType<LevelLoader>();
        if (loader == null || this.touchLine == null)
        {
            return false;
        }

        float radius = Util.SingletonBehaviour<GlobalState>.Instance.Config.bubbles.size / 2f;
        foreach (BubbleData data in loader.bubbleMap.Values)
        {
            if (data.model != null && data.model.IsAlive && data.model.gameObject != null
                && data.model.gameObject.transform.position.y - radius < this.touchLine.position.y)
            {
                return true;
            }
        }
        return false;
    }

    private void Move()
    {
        if (this.moving == null && this.CanMove && !GlobalState.Blockade.IsBlocked(BlockadeType.CameraPan))
        {
            this.moving = StartCoroutine(this.Pan());
        }
    }

    private IEnumerator Pan()
    {
        GlobalState.Blockade.Add(this);
        yield return StartCoroutine(this.MoveGameView());
        GlobalState.Blockade.Remove(this);
        this.moving = null;
    }
}
