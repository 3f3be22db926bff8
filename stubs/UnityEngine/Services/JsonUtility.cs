// Stand-in for the Unity engine: UnityEngine.JsonUtility with the engine's rules (serialized fields only; an asset reference is its Resources path).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        /// <summary>Overwrite writes into the nested objects already there (arrays and lists are replaced: see FieldResolver).</summary>
        private static readonly JsonSerializerSettings OverwriteSettings = new JsonSerializerSettings
        {
            ContractResolver = Settings.ContractResolver,
            ObjectCreationHandling = ObjectCreationHandling.Reuse,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            // Json.NET writes a null field of a [Serializable] class as null and can write a
            // top-level array or primitive; Unity's serializer has no null for such fields and
            // writes a default instance instead, and it supports only objects at the top level.
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            return JsonConvert.DeserializeObject(json, type, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException("objectToOverwrite");
            }
            JsonConvert.PopulateObject(json, objectToOverwrite, OverwriteSettings);
        }

        /// <summary>True for a field the engine would serialize: public or [SerializeField], not static, of a serializable type.</summary>
        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized)
            {
                return false;
            }
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            // Nested collections such as int[][] or List<List<int>> pass this check through the
            // recursion, though Unity's serializer skips them.
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(type.GetGenericArguments()[0]);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(type)
                || typeof(IDictionary).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface
                || type == typeof(object) || type.IsGenericTypeDefinition)
            {
                return false;
            }
            // Any struct passes here, with or without [Serializable]; Unity serializes a custom
            // struct only when it is marked [Serializable].
            return type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>
        /// A reference to another asset: in an asset file it is written as its Resources path and read with
        /// Resources.Load; other objects are written as null.
        /// </summary>
        private sealed class ObjectReference : JsonConverter
        {
            public static readonly ObjectReference Instance = new ObjectReference();

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            /// <summary>
            /// Reading a string as a Resources path and loading it is this stub's own rule; Unity's
            /// JsonUtility does not resolve references through Resources.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String)
                {
                    return Resources.Load((string)reader.Value, objectType);
                }
                reader.Skip();
                return null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteNull();
            }
        }

        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                foreach (Type t in chain)
                {
                    var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    foreach (FieldInfo field in t.GetFields(flags).Where(IsSerialized))
                    {
                        if (properties.Any(p => p.PropertyName == field.Name))
                        {
                            continue;
                        }
                        JsonProperty property = CreateProperty(field, memberSerialization);
                        property.PropertyName = field.Name;
                        property.Readable = true;
                        property.Writable = true;
                        property.Ignored = false;
                        property.Converter = null;
                        if (field.FieldType.IsArray || field.FieldType.IsGenericType)
                        {
                            property.ObjectCreationHandling = ObjectCreationHandling.Replace;
                        }
                        Type element = field.FieldType.IsArray ? field.FieldType.GetElementType()
                            : field.FieldType.IsGenericType ? field.FieldType.GetGenericArguments()[0] : field.FieldType;
                        if (typeof(Object).IsAssignableFrom(element))
                        {
                            if (element == field.FieldType)
                            {
                                property.Converter = ObjectReference.Instance;
                            }
                            else
                            {
                                property.ItemConverter = ObjectReference.Instance;
                            }
                        }
                        properties.Add(property);
                    }
                }
                return properties;
            }
        }
    }
}
