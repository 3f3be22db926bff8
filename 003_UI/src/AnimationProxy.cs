/*
 * Registers itself as the AnimationService in the global service registry during Start, and
 * forwards each create and preload request by type to the AnimationFactory assigned in the
 * inspector.
 */
using Animation;
using Service;
using UnityEngine;
using Util;

public class AnimationProxy : MonoBehaviour, AnimationService, SharedService {

	[SerializeField]
	AnimationFactory animationFactory = default;

	public GameObject CreateByType(AnimationType type, Transform parent = null) {
		return this.animationFactory.CreateByType(type, parent);
	}

	public void Preload(AnimationType type, int count) {
		this.animationFactory.Preload(type, count);
	}

	protected void Start() {
		SingletonBehaviour<GlobalState>.Instance.Services.SetInstance<AnimationService>(this);
	}

}
