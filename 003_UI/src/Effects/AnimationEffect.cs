/*
 * Coroutine helpers that spawn an animation by type under a parent through the animation service
 * and place it at local position (0, 0, -1). Each helper waits one frame first. PlayBlocking then
 * keeps yielding, if the new object has a BlockingAnimationEvent, until that component raises
 * StopBlocking, and unsubscribes afterwards. PlayAndRegister hands the new object to a callback.
 */
using System.Collections;
using UnityEngine;

namespace Effects {
    public static class AnimationEffect {
        public delegate void Register(GameObject gameObject);

        public static IEnumerator Play(GameObject parent, Animation.AnimationType type) {
            yield return null;
            CreateAnimation(parent, type);
        }

        public static IEnumerator PlayBlocking(GameObject parent, Animation.AnimationType type) {
            yield return null;
            var animation = CreateAnimation(parent, type);

            var animationEvents = animation.GetComponent<BlockingAnimationEvent>();
            if (animationEvents != null) {
                var blocked = true;
                System.Action triggerFunction = () => blocked = false;
                animationEvents.StopBlocking += triggerFunction;
                // Without a BlockingAnimationEvent, the coroutine ends right after the spawn.
                while (blocked) {
                    yield return null;
                }
                animationEvents.StopBlocking -= triggerFunction;
            }
        }

        public static IEnumerator PlayAndRegister(GameObject parent, Animation.AnimationType type,
            Register register) {
            yield return null;
            register.Invoke(CreateAnimation(parent, type));
        }

        static GameObject CreateAnimation(GameObject parent, Animation.AnimationType type) {
            var animation = GlobalState.AnimationService.CreateByType(type, parent.transform);
            var transform = animation.transform;
            transform.localPosition = Vector3.back;
            return animation;
        }
    }
}
