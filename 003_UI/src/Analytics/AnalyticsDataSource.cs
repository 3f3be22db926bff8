/*
 * Says which named analytics values it supplies and computes them per event.
 */
using Model;
using UnityEngine;

namespace Analytics
{
	public interface AnalyticsDataSource
	{
        bool Provides(string name);
        object GetValue(string name, GameEvent gameEvent);
	}
}
