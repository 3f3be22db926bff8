/*
 * Announces that an animation finished on a game object by taking a pooled event from the event
 * service, filling in the object and dispatching it.
 */
using UnityEngine;

namespace Animation {
	// Event dispatched when an animation completes on the gameObject
	public sealed class AnimationCompleteEvent : GameEvent {
		public GameObject gameObject;

		public static void Dispatch( GameObject gameObject ) {
			AnimationCompleteEvent evt = GlobalState.EventService.GetPooledEvent<AnimationCompleteEvent>();
			evt.gameObject = gameObject;

			GlobalState.EventService.DispatchPooled( evt );
		}
	} // AnimationCompleteEvent
} // Animation
