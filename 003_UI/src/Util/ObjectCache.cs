/*
 * A dictionary-backed cache that can fill itself: Get builds a missing value through OnMissingKey
 * and stores it, so later lookups return that same value.
 */
using System;
using System.Collections.Generic;

namespace Util
{
    public sealed class ObjectCache<KeyType, ValueType>
    {
        public delegate ValueType CreateCallback(KeyType key);

        public CreateCallback OnMissingKey { get; set; }

        readonly Dictionary<KeyType, ValueType> items = new Dictionary<KeyType, ValueType>();

        public void Clear() { items.Clear(); }
        public bool Contains(KeyType key) { return items.ContainsKey(key); }
        /// <summary>
        /// Adding a key that is already present throws, as Dictionary.Add does.
        /// </summary>
        public void Add(KeyType key, ValueType value) { items.Add(key, value); }
        public void Remove(KeyType key) { items.Remove(key); }
        
        /// <summary>
        /// Without OnMissingKey, a missing key is an error rather than a default value.
        /// </summary>
        public ValueType Get(KeyType key)
        {
            if (Contains(key) == false)
            {
                if (OnMissingKey != null)
                    Add(key, OnMissingKey(key));
                else
                    throw new KeyNotFoundException("Cache does not contain key " + key);
            }
            
            return items[key];
        }
    }
}
