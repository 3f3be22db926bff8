// Stand-in for the game's backend client (gs): typed reads from plain JSON data and delta application.
using System;
using System.Collections.Generic;
using gs.data.helpers;
using Newtonsoft.Json.Linq;

namespace gs.data
{
    public static class Data
    {
        /// <summary>
        /// The value under key as T: cast when it already is one, converted through JSON otherwise.
        /// </summary>
        public static T Get<T>(IDictionary<string, object> values, string key)
        {
            object value;
            if (values == null || !values.TryGetValue(key, out value) || value == null)
            {
                return default(T);
            }
            return Convert<T>(value);
        }

        public static T Convert<T>(object value)
        {
            if (value is T)
            {
                return (T)value;
            }
            if (value == null)
            {
                return default(T);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
            {
                return (T)System.Convert.ChangeType(value, typeof(T));
            }
            return JToken.FromObject(value).ToObject<T>();
        }

        /// <summary>
        /// Applies a list of changes to target. Each change is an object with "path" (keys joined
        /// by '/' or '.') and "value"; a null value or "op": "remove" removes the key. With
        /// create, missing dictionaries on the path are made.
        /// </summary>
        public static void ApplyDelta(IDictionary<string, object> target, IList<object> delta, bool create)
        {
            if (target == null || delta == null)
            {
                return;
            }
            foreach (var entry in delta)
            {
                var change = entry as IDictionary<string, object>;
                string path = change == null ? null : change.Opt("path", (string)null);
                if (string.IsNullOrEmpty(path))
                {
                    continue;
                }
                string[] keys = path.Split('/', '.');
                IDictionary<string, object> node = target;
                for (int i = 0; i < keys.Length - 1 && node != null; i++)
                {
                    object next;
                    if (!node.TryGetValue(keys[i], out next) || !(next is IDictionary<string, object>))
                    {
                        if (!create)
                        {
                            node = null;
                            break;
                        }
                        next = new Dictionary<string, object>();
                        node[keys[i]] = next;
                    }
                    node = (IDictionary<string, object>)next;
                }
                if (node == null)
                {
                    continue;
                }
                string last = keys[keys.Length - 1];
                object value = change.Opt("value", (object)null);
                if (value == null || change.Opt("op", string.Empty) == "remove")
                {
                    node.Remove(last);
                }
                else
                {
                    node[last] = JsonValues.Clone(value);
                }
            }
        }
    }
}
