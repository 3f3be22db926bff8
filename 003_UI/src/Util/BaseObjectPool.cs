/*
 * Keeps released objects in a stack per key and hands them out again before making new ones.
 * Subclasses decide how an object is made (DefaultAllocator) and under which key it goes back
 * (Release).
 */
using System.Collections.Generic;

namespace Util
{
    public abstract class BaseObjectPool<TKey, T>
    {
        public delegate T Allocator(TKey key);

        private readonly Dictionary<TKey, Stack<T>> pools = new Dictionary<TKey, Stack<T>>();

        /// <summary>
        /// Number of idle objects waiting under key.
        /// </summary>
        public int Count(TKey key)
        {
            Stack<T> pool;
            return this.pools.TryGetValue(key, out pool) ? pool.Count : 0;
        }

        public void Allocate(TKey key, int count)
        {
            Allocate(key, count, DefaultAllocator);
        }

        /// <summary>
        /// Makes count objects ahead of use and puts them in the pool.
        /// </summary>
        public void Allocate(TKey key, int count, Allocator allocator)
        {
            for (int i = 0; i < count; i++)
            {
                ReturnToPool(key, Create(key, allocator));
            }
        }

        public T Get(TKey key)
        {
            return Get(key, DefaultAllocator);
        }

        /// <summary>
        /// An idle object of key if there is one, else a new one from allocator.
        /// </summary>
        public T Get(TKey key, Allocator allocator)
        {
            Stack<T> pool;
            if (this.pools.TryGetValue(key, out pool))
            {
                while (pool.Count > 0)
                {
                    T item = pool.Pop();
                    if (IsUsable(item))
                    {
                        OnTake(item);
                        return item;
                    }
                }
            }
            return Create(key, allocator);
        }

        /// <summary>
        /// Forgets every idle object.
        /// </summary>
        public virtual void Clear()
        {
            this.pools.Clear();
        }

        public abstract T DefaultAllocator(TKey key);

        public abstract void Release(T item);

        protected void ReturnToPool(TKey key, T item)
        {
            Stack<T> pool;
            if (!this.pools.TryGetValue(key, out pool))
            {
                pool = new Stack<T>();
                this.pools.Add(key, pool);
            }
            OnReturn(item);
            pool.Push(item);
        }

        protected virtual T Create(TKey key, Allocator allocator)
        {
            return allocator(key);
        }

        protected virtual bool IsUsable(T item)
        {
            return true;
        }

        protected virtual void OnTake(T item)
        {
        }

        protected virtual void OnReturn(T item)
        {
        }
    }
}
