/*
 * Creates animation objects from definitions and reuses them through a GameObjectPool. Preload
 * fills the pool for one type ahead of time. CreateByType takes an instance for the definition's
 * prefab under the given parent, and replaces its Animator controller when the definition has one.
 * Each scene load empties the pool and registers OnAnimationComplete on the persistent event
 * channel. Finished animations then go back to the pool on the next frame if the pool made them,
 * and are destroyed otherwise.
 */
using Util;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace Animation {
    public class AnimationFactory : ScriptableFactory<AnimationType, AnimationDefinition> {

    	private readonly GameObjectPool animationPool = new GameObjectPool();

    	public AnimationFactory() {

            // Subscribed in the constructor, so pool clearing and the completion handler only take
            // effect from the next scene load onward.
            SceneManager.sceneLoaded += this.OnSceneLoaded;
    	}

    	public void Preload(AnimationType type, int count) {

    		var definition = GetDefinitionByType(type);
    		animationPool.Allocate(definition.Prefab, count, prefab => animationPool.DefaultAllocator(prefab));
    	}

        public override GameObject CreateByType(AnimationType type) {
            return CreateByType(type, null);
        }

        public GameObject CreateByType(AnimationType type, Transform parent) {

    		var definition = GetDefinitionByType(type);
            var animation = animationPool.Get(definition.Prefab, parent);

            // Without a controller the prefab's own Animator setup is kept; with one, the instance
            // must carry an Animator component.
            if (definition.Controller != null) {
                animation.GetComponent<Animator>().runtimeAnimatorController = definition.Controller;
            }
            return animation;
    	}

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {

            animationPool.Clear();
            GlobalState.EventService.Persistent.AddEventHandler<AnimationCompleteEvent>(OnAnimationComplete);
        }

        private void OnAnimationComplete(AnimationCompleteEvent gameEvent) {

            GameObject instance = gameEvent.gameObject;
            if (animationPool.DidAllocate(instance)) {
                // Release is deferred to the next frame through FrameUtil rather than done inside
                // the event handler.
                FrameUtil.OnNextFrame(()=> animationPool.Release(instance));
            }
            else {
                Destroy(instance);
            }
        }
    }

}
