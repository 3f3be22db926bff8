/*
 * Finds concrete types assignable to a given type by scanning only the assembly that contains this
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Util
{
    public static class ReflectionUtil
    {
        /// <summary>
        /// Finds all derived non-abstract types in the executing assembly.
        /// </summary>
        /// <typeparam name="T">The base type.</typeparam>
        /// <returns>An enumerable collection of derived types.</returns>
        public static IEnumerable<Type> GetDerivedTypes<T>()
        {
            var baseType = typeof(T);
            var searchAssembly = Assembly.GetExecutingAssembly();
            var allTypes = searchAssembly.GetTypes();
            // IsAssignableFrom also matches T itself, so a concrete T is included; the filtering
            // waits until the result is enumerated, but GetTypes runs at once.
            var derivedTypes = allTypes.Where(t => baseType.IsAssignableFrom(t));

            return derivedTypes.Where(t => !t.IsAbstract && !t.IsInterface);
        }
    }
}
