/*
 * Pools instances of prefabs, keyed by the prefab. Idle instances are inactive; Get turns them back
 * on. Instances destroyed with their scene are skipped, and Clear forgets them all.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Util
{
    public sealed class GameObjectPool : BaseObjectPool<GameObject, GameObject>
    {
        private readonly Dictionary<GameObject, GameObject> prefabs = new Dictionary<GameObject, GameObject>();

        public GameObject Get(GameObject prefab, Transform parent)
        {
            GameObject instance = Get(prefab);
            instance.transform.SetParent(parent, false);
            return instance;
        }

        /// <summary>
        /// True when the instance was made by this pool (and not cleared since).
        /// </summary>
        public bool DidAllocate(GameObject instance)
        {
            return instance != null && this.prefabs.ContainsKey(instance);
        }

        public override GameObject DefaultAllocator(GameObject prefab)
        {
            return Object.Instantiate(prefab);
        }

        /// <summary>
        /// An instance the pool did not make is destroyed instead.
        /// </summary>
        public override void Release(GameObject item)
        {
            GameObject prefab;
            if (item != null && this.prefabs.TryGetValue(item, out prefab))
            {
                ReturnToPool(prefab, item);
            }
            else if (item != null)
            {
                Object.Destroy(item);
            }
        }

        public override void Clear()
        {
            base.Clear();
            this.prefabs.Clear();
        }

        protected override GameObject Create(GameObject prefab, Allocator allocator)
        {
            GameObject instance = allocator(prefab);
            this.prefabs[instance] = prefab;
            return instance;
        }

        protected override bool IsUsable(GameObject item)
        {
            return item != null;
        }

        protected override void OnTake(GameObject item)
        {
            item.SetActive(true);
        }

        protected override void OnReturn(GameObject item)
        {
            item.SetActive(false);
        }
    }
}
