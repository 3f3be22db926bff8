/*
 * Destroys the whole GameObject owning the Animator as soon as the animator enters the state this
 * behaviour is attached to.
 */
using UnityEngine;

public class DestroyObjectStateBehaviour : StateMachineBehaviour {

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Destroy(animator.gameObject);
    }
	
}
