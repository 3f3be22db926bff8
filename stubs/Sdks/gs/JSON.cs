// Stand-in for the game's backend client (gs): JSON text to plain values and back.
using System;
using System.Collections.Generic;
using gs.data.helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace gs.data
{
    public static class JSON
    {
        public static T Parse<T>(string json)
        {
            object value = JsonValues.ToPlain(JToken.Parse(json));
            if (value is T || value == null)
            {
                return (T)value;
            }
            return JToken.FromObject(value).ToObject<T>();
        }

        /// <summary>
        /// Like Parse, but gives default(T) instead of throwing on empty or broken text.
        /// </summary>
        public static T LaxParse<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            try
            {
                return Parse<T>(json);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        public static string Stringify(object value, bool pretty = false)
        {
            return JsonConvert.SerializeObject(value, pretty ? Formatting.Indented : Formatting.None);
        }
    }
}
