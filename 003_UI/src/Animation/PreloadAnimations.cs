/*
 * Preloads configured counts of animation types through the global animation service, waiting one
 * frame after Start and then destroying its own game object, so it acts once per scene load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Animation {
	/// A utility component for preloading some animations in a scene before it begins.
	public sealed class PreloadAnimations : MonoBehaviour {
		/// Struct containing the needed information to preload an animation.
		[Serializable]
		public struct AnimationPreloadInfo {
			public AnimationType type;
			public int count;
		}

		[SerializeField]
		private List<AnimationPreloadInfo> items;

		public void Start() {
			StartCoroutine( DoStuffNextFrame() );
		}

		private IEnumerator DoStuffNextFrame() {
			// Resumes on the next frame, after the Start calls of the first frame have run.
			yield return null;

			Service.AnimationService service = GlobalState.AnimationService;

			foreach( AnimationPreloadInfo info in items ) {
				service.Preload( info.type, info.count );
			}

			// Destroys the whole game object, not only this component.
			Destroy( this.gameObject );
		}
	} // PreloadAnimations
} // Animation
