// Stand-in for the game's backend client (gs): extension methods on plain JSON data.
using System.Collections.Generic;

namespace gs.data
{
    public static class DataExtensions
    {
        public static bool Has<T>(this IDictionary<string, object> data, string key)
        {
            object value;
            return data != null && data.TryGetValue(key, out value) && value is T;
        }

        public static void Set(this IDictionary<string, object> data, string key, object value)
        {
            data[key] = value;
        }

        /// <summary>
        /// The value under key when obj is a dictionary holding one, else the fallback.
        /// </summary>
        public static T Opt<T>(this object obj, string key, T fallback)
        {
            var data = obj as IDictionary<string, object>;
            object value;
            if (data == null || !data.TryGetValue(key, out value) || value == null)
            {
                return fallback;
            }
            try
            {
                return Data.Convert<T>(value);
            }
            catch (System.Exception)
            {
                return fallback;
            }
        }

        public static T Parse<T>(this string json)
        {
            return JSON.Parse<T>(json);
        }

        public static string Stringify(this object value, bool pretty)
        {
            return JSON.Stringify(value, pretty);
        }
    }
}
