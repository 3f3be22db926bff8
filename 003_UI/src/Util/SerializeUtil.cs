/*
 * Converts between typed objects and string-keyed dictionaries by passing them through a Json.NET
 * string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Util
{
    public static class SerializeUtil
    {
        public static T FromGenericObject<T>(this IDictionary<string, object> genericObject) where T : class
        {
            var jsonString = JsonConvert.SerializeObject(genericObject);
            return JsonConvert.DeserializeObject<T>(jsonString);
        }

        public static IDictionary<string, object> ToGenericObject<T>(T serializableObject) where T : class
        {
            var jsonString = JsonConvert.SerializeObject(serializableObject);
            // Only the top level becomes a dictionary; nested objects come back as Json.NET
            // JObject or JArray values.
            return JsonConvert.DeserializeObject<IDictionary<string, object>>(jsonString);
        }
    }
}
