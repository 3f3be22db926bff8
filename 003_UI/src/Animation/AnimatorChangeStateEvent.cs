/*
 * Dispatches a pooled state-change event for a game object, filling in the object through the
 * initializer passed to the pooled base class.
 */
using UnityEngine;

namespace Animation {
	public class AnimatorChangeStateEvent : PooledEvent<AnimatorChangeStateEvent> {
		public GameObject gameObject;

		public static void Dispatch( GameObject gameObject ) {
			PooledEvent<AnimatorChangeStateEvent>.DispatchPooled( ( e ) => {
				e.gameObject = gameObject;
			} );
		}
	} // AnimatorChangeStateEvent
} // Animation
