/*
 * Method attribute pairing a key with the event types it applies to. AllowMultiple lets one method
 * carry several, and passing no types gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Analytics.Events
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class ContextualDataRelayAttribute : Attribute 
	{
		public string Name { get; private set; }
		public List<Type> EventType { get; private set; }

		public ContextualDataRelayAttribute(string key, params Type[] eventTypes)
		{
			Name = key;
			EventType = eventTypes.ToList();
		}
	}
}
