/*
 * Specializes BaseObjectPool to key objects by Type: the generic overloads turn a type argument
 * into that key, and Release files each item under its runtime type.
 */
using System;

namespace Util
{
    public sealed class ObjectPool<T> : BaseObjectPool<Type, T>
    {
        public int Count<DerivedType>() where DerivedType : T
        {
            return Count(typeof(DerivedType));
        }
        
        public void Allocate<DerivedType>(int count) where DerivedType : T
        {
            Allocate(typeof(DerivedType), count);
        }

        public void Allocate<DerivedType>(int count, Allocator allocator) where DerivedType : T
        {
            Allocate(typeof(DerivedType), count, allocator);
        }

        public T Get()
        {
            return Get(typeof(T));
        }

        public U Get<U>() where U: T
        {
            return Get<U>(typeof(U));
        }

        public DerivedType Get<DerivedType>(Type key) where DerivedType : T
        {
            var allocator = new Func<Type, DerivedType>(DefaultAllocator<DerivedType>);

            return Get(key, allocator);
        }

        public DerivedType Get<DerivedType>(Type key, Func<Type, DerivedType> allocator)
            where DerivedType : T
        {
            // Wraps the typed allocator to fit the base Allocator signature, and casts the result
            // back to DerivedType.
            var internalAllocator = new Allocator((k) => allocator(k));

            return (DerivedType)Get(key, internalAllocator);
        }

        /// <summary>
        /// Activator needs a public parameterless constructor and throws if there is none.
        /// </summary>
        public override T DefaultAllocator(Type key)
        {
            return (T)Activator.CreateInstance(key);
        }

        public DerivedType DefaultAllocator<DerivedType>(Type key)
        {
            return (DerivedType)Activator.CreateInstance(key);
        }

        /// <summary>
        /// GetType is used rather than T, so a derived object goes back under its own type key.
        /// </summary>
        public override void Release(T item)
        {
            ReturnToPool(item.GetType(), item);
        }
    }
}
