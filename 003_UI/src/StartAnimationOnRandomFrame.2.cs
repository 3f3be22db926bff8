/*
 * On every enable, restarts the current base-layer state at a random normalized time between 0 and
 * 1.
 */
using UnityEngine;
public class StartAnimationOnRandomFrame : MonoBehaviour {

    public void OnEnable() {
        var anim = GetComponent<Animator>();
        if (anim != null) {
            AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
            anim.Play(state.fullPathHash, -1, Random.Range(0f, 1f)); 
        }
    }
}
