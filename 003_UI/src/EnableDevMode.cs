/*
 * Animator state behaviour that turns on the global development flag each time its state is
 * entered.
 */
using UnityEngine;

public class EnableDevMode : StateMachineBehaviour
{
  override public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, 
    int layerIndex)
  {
    Util.SingletonBehaviour<GlobalState>.Instance.Config.development = true;
  }
}
