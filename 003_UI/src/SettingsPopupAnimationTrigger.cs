/*
 * Plays the pause button animation trigger each time the FTUE popup outro finishes, with the
 * handler held from Start until OnDestroy.
 */
using UI.Popup.Help.Event;
using UnityEngine;

public class SettingsPopupAnimationTrigger : MonoBehaviour
{
    #region Properties
    private const string TRIGGER_NAME = "PauseButton_anim";
    #endregion

    #region Serialized Fields
    [SerializeField] private Animator animator;
    #endregion

    #region Lifecycle
    private void Start()
    {
        GlobalState.EventService.AddEventHandler<FTUEPopupOutroFinishedEvent>(TriggerAnimation);
    }

    private void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<FTUEPopupOutroFinishedEvent>(TriggerAnimation);
    }
    #endregion

    #region Animation
    private void TriggerAnimation()
    {
        // The animator may be left unassigned, in which case the event is ignored.
        if (animator != null)
        {
            animator.SetTrigger(TRIGGER_NAME);
        }
    }
    #endregion
}
