using System;
using System.Collections.Generic;

namespace Service
{
    /// <summary>
    /// Holds one instance per service type. Services are looked up by the type they were set under,
    /// usually their interface; an unknown type gives null.
    /// </summary>
    public sealed class ServiceRegistry
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public T Get<T>()
        {
            object instance;
            return this.instances.TryGetValue(typeof(T), out instance) ? (T)instance : default(T);
        }

        /// <summary>
        /// Replaces any instance set before under T; null removes it.
        /// </summary>
        public void SetInstance<T>(T instance)
        {
            if (instance == null)
            {
                this.instances.Remove(typeof(T));
            }
            else
            {
                this.instances[typeof(T)] = instance;
            }
        }

        public void Clear()
        {
            this.instances.Clear();
        }
    }
}
