// Stand-in for the game's backend client (gs): turns parsed JSON into plain dictionaries, lists and numbers.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace gs.data.helpers
{
    public static class JsonValues
    {
        /// <summary>
        /// Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, integers long.
        /// </summary>
        public static object ToPlain(JToken token)
        {
            if (token == null)
            {
                return null;
            }
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var property in ((JObject)token).Properties())
                    {
                        dict[property.Name] = ToPlain(property.Value);
                    }
                    return dict;
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.ToString();
            }
        }

        /// <summary>
        /// A deep copy through JSON, so nothing is shared with the source.
        /// </summary>
        public static object Clone(object value)
        {
            return value == null ? null : ToPlain(JToken.FromObject(value));
        }
    }
}
