/*
 * Calls a callback, with or without one argument, only when it is non-null.
 */
using System;

namespace Util
{
	public static class ActionUtil
	{
		public static void Invoke(Action action)
		{
			if (action != null) {
				action();
			}
		}

		public static void Invoke<T>(Action<T> action, T argument)
		{
			if (action != null) {
				action(argument);
			}
		}
	}
}
