/*
 * Minimal observer list that passes itself to each registered callback when notified.
 */
using System;
using System.Collections.Generic;
public class Observable
{
	private readonly List<Action<Observable>> listeners = new List<Action<Observable>>();

	public void AddListener(Action<Observable> action)
	{
		// The same callback can be added more than once, and it is then called once per entry.
		listeners.Add(action);
	}

	public void RemoveListener(Action<Observable> action)
	{
		if (listeners.Contains(action))
		{
			// Removes only the first matching entry.
			listeners.Remove(action);
		}
	}

	public void NotifyListeners()
	{
		// Listeners must not add or remove entries during this loop, because List throws when
		// changed while it is being enumerated.
		foreach (Action<Observable> listener in listeners)
		{
			listener(this);
		}
	}
}
