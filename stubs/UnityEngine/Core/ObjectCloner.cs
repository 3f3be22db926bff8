// Stand-in for the Unity engine's serialization: Instantiate's copy and serialized-field defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Unity's own serialization depth limit is 10, not seven.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Assembly Engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Clones an object; a GameObject or Component is cloned with its whole hierarchy.</summary>
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null)
            {
                return CloneAsset(original);
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            root.name = source.name + "(Clone)";
            root.transform.Attach(parent);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            else if (worldSpace || parent == null)
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            root.RefreshActive();
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType(), false);
            Player.Register(copy);
            copy.SetActiveSilently(source.activeSelf);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.hideFlags = source.hideFlags;
            copy.transform.CopyFrom(source.transform);
            copy.transform.Attach(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component cc = copy.AddClonedComponent(c.GetType());
                if (c is Behaviour)
                {
                    ((Behaviour)cc).enabledFlag = ((Behaviour)c).enabledFlag;
                }
                map[c] = cc;
            }
            foreach (Transform child in source.transform.Children())
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>A ScriptableObject gets a copy of its serialized fields (as the engine does); other assets a field copy.</summary>
        private static Object CloneAsset(Object original)
        {
            if (original is ScriptableObject)
            {
                ScriptableObject so = ScriptableObject.CreateInstance(original.GetType(), c => CopyFields(original, c, new Dictionary<Object, Object>(), 0));
                so.name = original.name + "(Clone)";
                return so;
            }
            // Assets that are not ScriptableObjects get a shallow copy of every field here, so
            // reference-typed data such as arrays stays shared with the original, unlike Unity,
            // which gives the clone its own copy of the data.
            MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            Object copy = (Object)memberwise.Invoke(original, null);
            copy.NewInstanceId();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        /// <summary>Fields the engine copies: all fields of engine types, serialized fields of game types.</summary>
        private static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (!fieldCache.TryGetValue(type, out fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    bool engine = t.Assembly == Engine;
                    list.AddRange(t.GetFields(Flags).Where(f => !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (engine || IsSerialized(f))));
                }
                fields = list.ToArray();
                fieldCache[type] = fields;
            }
            return fields;
        }

        private static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized
                && (f.IsPublic || f.GetCustomAttributes(false).Any(a => a.GetType().Name == "SerializeField"))
                && IsSerializableType(f.FieldType, true);
        }

        private static bool IsSerializableType(Type type, bool allowCollection)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (allowCollection && type.IsArray && type.GetArrayRank() == 1)
            {
                return IsSerializableType(type.GetElementType(), false);
            }
            if (allowCollection && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(type.GetGenericArguments()[0], false);
            }
            if (type.Assembly == Engine && !type.IsInterface && !type.IsAbstract)
            {
                return true;
            }
            return type.IsSerializable && !type.IsInterface && !type.IsAbstract && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (depth >= MaxDepth || value is Delegate)
            {
                return value;
            }
            if (type.IsArray)
            {
                Array array = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    if (!(item is Delegate))
                    {
                        list.Add(CopyValue(item, map, depth + 1));
                    }
                }
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                return Activator.CreateInstance(type, value);
            }
            if (type.Assembly == typeof(object).Assembly || !IsSerializableType(type, false))
            {
                return value;
            }
            object clone = Activator.CreateInstance(type, true);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }

        /// <summary>Gives null serialized fields of string, array, List, UnityEvent or [Serializable] class an empty value.</summary>
        internal static void FillSerializedDefaults(object target, int depth = 0)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != Engine; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags).Where(IsSerialized))
                {
                    Type type = f.FieldType;
                    if (typeof(Object).IsAssignableFrom(type) || type.IsValueType)
                    {
                        continue;
                    }
                    object value = f.GetValue(target);
                    if (value == null && depth < MaxDepth)
                    {
                        if (type == typeof(string))
                        {
                            value = "";
                        }
                        else if (type.IsArray)
                        {
                            value = Array.CreateInstance(type.GetElementType(), 0);
                        }
                        else if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        {
                            value = Activator.CreateInstance(type, true);
                        }
                        f.SetValue(target, value);
                    }
                    if (value != null && type.IsClass && type != typeof(string) && !type.IsArray && !type.IsGenericType && depth < MaxDepth)
                    {
                        FillSerializedDefaults(value, depth + 1);
                    }
                }
            }
        }
    }
}
