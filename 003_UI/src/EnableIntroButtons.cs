/*
 * On state entry, enables the splash scene's buttons and then dispatches EnableSplashButtonsEvent
 * for other listeners.
 */
using UnityEngine;

public sealed class EnableIntroButtons : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Object.FindObjectOfType<Loading.SplashSceneLoader>().EnableButtons();
        GlobalState.EventService.Dispatch(new EnableSplashButtonsEvent());
    }
}
