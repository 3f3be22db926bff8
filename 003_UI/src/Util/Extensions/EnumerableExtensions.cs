/*
 * Runs an action on each item of any sequence at once, in enumeration order.
 */
using System;
using System.Collections.Generic;

namespace Util.Extensions {
	public static class EnumerableExtensions {
		public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action) {
			foreach (T item in collection) {
				action(item);
			}
		}
	}
}
