/*
 * Exposes a serialized AnimationFactory through the AnimationService interface and passes creation
 * and preloading calls to it unchanged. During Start it registers itself in the global service
 * container as the AnimationService.
 */
using UnityEngine;
using UnityEngine.Assertions;

using Animation;
using Service;
using Util;

public class AnimationProxy : MonoBehaviour, AnimationService {

    [SerializeField] private AnimationFactory animationFactory;

    public GameObject CreateByType(AnimationType type, Transform parent = null) {
        return animationFactory.CreateByType(type, parent);
    }

    public void Preload(AnimationType type, int count) {
        animationFactory.Preload(type, count);
    }

    protected void Start() {
        Util.SingletonBehaviour<GlobalState>.Instance.Services.SetInstance<AnimationService>(this);
    }
}
