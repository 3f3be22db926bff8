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

	/// <summary>
	/// Without a factory set on the object, the one in Resources is used.
	/// </summary>
	protected void Awake() {
		if (this.animationFactory == null) {
			this.animationFactory = Resources.Load<AnimationFactory>("AnimationFactory");
		}
	}

	protected void Start() {
		SingletonBehaviour<GlobalState>.Instance.Services.SetInstance<AnimationService>(this);
	}

}
