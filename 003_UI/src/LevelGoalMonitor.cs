/*
 * Shows a goal display only once a goal of its configured type is created, and feeds that goal to
 * the text updater. It also plays a VFX trigger when a currency-goal item moves to the canvas.
 * Start registers both handlers before deactivating the object, so they keep running while it is
 * hidden.
 */
using UnityEngine;
using Util;
using Goal;

using TMPro;

public class LevelGoalMonitor : MonoBehaviour
{
    #region Serialized Variables
    [SerializeField]
    private GoalType goalType;
    [SerializeField]
    private UITextUpdater updater = null;

    [SerializeField]
    private Animator animator = null;
    #endregion

    #region Public Methods
    protected void Start()
    {
        GlobalState.EventService.AddEventHandler<GoalCreatedEvent>(this.GoalCreatedHandler);

        GlobalState.EventService.AddEventHandler<MovedToCanvasEvent>(this.AnimateGoal);
        
        this.gameObject.SetActive(false);
    }

    protected void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<MovedToCanvasEvent>(this.AnimateGoal);
        GlobalState.EventService.RemoveEventHandler<GoalCreatedEvent>(this.GoalCreatedHandler);
    }
    #endregion

    #region Event Handlers
    private void GoalCreatedHandler(GoalCreatedEvent gameEvent)
    {
        // Goals of other types are ignored. The first match binds the updater and unsubscribes, so
        // later goals of the same type never rebind it.
        if (gameEvent.Goal.Type == this.goalType)
        {
            this.gameObject.SetActive(true);

            this.updater.Target = gameEvent.Goal;

            GlobalState.EventService.RemoveEventHandler<GoalCreatedEvent>(this.GoalCreatedHandler);
        }
    }

    private void AnimateGoal(MovedToCanvasEvent moveEvent)
    {
        if (this.gameObject.activeSelf)
        {
            // Boss-mode monitors never play the VFX, and only CurrencyGoal moves trigger it.
            if (this.goalType != GoalType.BossMode && moveEvent.usage == Registry.TransformUsage.CurrencyGoal)
            {
                this.animator.SetTrigger("PlayVFX");
            }
        }
    }
    #endregion
}
