/*
 * On the chosen state transition, sets the enabled flag of the animator object's renderer of the
 * given type, through a coroutine run on the global state singleton.
 */
using System.Collections;
using UnityEngine;

public class RendererTransitionEnabler<Type> : SelectableTransitionBehaviour where Type : Renderer {
	[SerializeField]
	private bool enable;

	[SerializeField]
	private bool delayForFrame;

	protected override void OnSetTransition( Animator animator ) {
		Type component = animator.gameObject.GetComponent<Type>();
		if( component != null ) {
			Util.SingletonBehaviour<GlobalState>.Instance.RunCoroutine( Enable( component ) );
		}
	}

	private IEnumerator Enable( Type renderer ) {
		if( delayForFrame ) {
			// Resumes only after this frame has rendered, so the flag takes effect one frame late.
			yield return new WaitForEndOfFrame();
		}
		renderer.enabled = enable;
	}
} // RendererTransitionEnabler
