/*
 * Holds one asset-configured animation entry: its AnimationType key, the prefab to instantiate,
 * and an optional override controller. AnimationFactory swaps the controller onto the instance's
 * Animator only when one is set.
 */
using UnityEngine;

namespace Animation {

    public class AnimationDefinition : ScriptableObject, Model.GameObjectDefinition<AnimationType> {

        [SerializeField]
        private AnimationType type;

        [SerializeField]
        private GameObject prefab;

        [SerializeField]
        private AnimatorOverrideController controller;

        public AnimationType Type {
            get { return type; }
        }

        public GameObject Prefab {
            get { return prefab; }
        }

        public AnimatorOverrideController Controller {
            get { return controller; }
        }
    }
}
