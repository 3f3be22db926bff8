// Stand-in for the Unity engine: finds and sends lifecycle messages (Awake, Update, ...) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived method of that name and argument count, of any access level, or null.</summary>
        internal static MethodInfo Find(Type type, string name, int argCount = 0)
        {
            var key = (type, name, argCount);
            MethodInfo method;
            if (!cache.TryGetValue(key, out method))
            {
                for (Type t = type; method == null && t != null && t != typeof(Object); t = t.BaseType)
                {
                    method = t.GetMethods(Flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
                }
                cache[key] = method;
            }
            return method;
        }

        internal static bool Has(Object target, string name)
        {
            return Find(target.GetType(), name) != null;
        }

        /// <summary>Calls the message if the target has it; an IEnumerator result runs as a coroutine.</summary>
        internal static void Send(Object target, string name, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), name, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                IEnumerator routine = method.Invoke(target, args) as IEnumerator;
                MonoBehaviour owner = target as MonoBehaviour;
                if (routine != null && owner)
                {
                    Player.StartCoroutine(owner, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Player.ReportException(e.InnerException);
            }
        }
    }
}
