/*
 * Lets one value name answer differently per event type. Methods tagged ContextualDataRelay are
 * filed in providerMap under each event type they list, and only untagged methods reach the base
 * DataProvider check, which is how each subclass's GetData is registered under its key. Lookup
 * uses the event's exact runtime type, not its base types, then falls back to a GameEvent entry,
 * and otherwise returns null.
 */
namespace Analytics.Data
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using Analytics.Events;

	public abstract class ContextualDataSource : BaseAnalyticsDataSource
	{
		protected delegate object ContextualDataRelay(GameEvent gameEvent);

		protected abstract object GetData(GameEvent gameEvent);

		/// <summary>
		/// Set by a field initializer, so it already exists when the base constructor's reflection
		/// scan calls AddToMap, before any subclass constructor body runs.
		/// </summary>
		protected readonly Dictionary<Type, ContextualDataRelay> providerMap = new Dictionary<Type, ContextualDataRelay>();

		protected override void PopulateForProvider(MethodInfo method)
		{
			object[] attributes = method.GetCustomAttributes(typeof(ContextualDataRelayAttribute), false);
			if (attributes.Length > 0)
			{
				foreach (ContextualDataRelayAttribute attribute in attributes)
				{
					AddToMap(method, attribute);
				}
			}
			else
			{
				base.PopulateForProvider(method);
			}
		}

		protected object GetDataForEventType(GameEvent gameEvent)
		{
			object result = null;
			Type gameEventType = gameEvent.GetType();
			if (providerMap.ContainsKey(gameEventType))
			{
				result = providerMap[gameEventType].Invoke(gameEvent);
			}
			else if (providerMap.ContainsKey(typeof(GameEvent)))
			{
				result = providerMap[typeof(GameEvent)].Invoke(gameEvent);
			}
			return result;
		}

		private void AddToMap(MethodInfo method, ContextualDataRelayAttribute attribute)
		{
			foreach (Type eventType in attribute.EventType)
			{
				// The first method registered for an event type wins, and later ones are skipped.
				// The relay's parameter type must accept every event type the attribute lists.
				if (!providerMap.ContainsKey(eventType))
				{
					ContextualDataRelay relay = delegate(GameEvent e) { return method.Invoke(this, new object[]{ e }); };
					providerMap.Add(eventType, relay);
				}
			}
		}
	}
}
