/*
 * Base for push back-ends: subclasses keep DeviceToken and Enabled and call
 * NotifyCompleteRegistration when an attempt ends, while helpers send web requests without reading
 * the reply and read push payload fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using gs.data;

namespace Notifier.Remote
{
	public abstract class BaseRemoteNotifications
	{
		public event Action CompleteRegistration;
		public string DeviceToken { get; protected set; }
		public bool Enabled { get; protected set; }
		
		public abstract void Register();
		
		public abstract void Unregister();
		
		protected void NotifyCompleteRegistration()
		{
			if (CompleteRegistration != null)
				CompleteRegistration();
		}
		
		/// <summary>
		/// Runs on the GlobalState coroutine runner and waits until the request finishes, then
		/// disposes it; the response and any error are ignored.
		/// </summary>
		protected IEnumerator DoFireAndForgetWWW(string URL)
		{
			WWW wwwObj = new WWW(URL);
			yield return wwwObj;
			
			wwwObj.Dispose();
		}
		
		protected void FireAndForgetWWW(string URL)
		{
			Util.SingletonBehaviour<GlobalState>.Instance.RunCoroutine(DoFireAndForgetWWW(URL));
		}

		/// <summary>
		/// Returns defaultValue when data is null, the key is missing or its value is null; only
		/// the null value logs a warning.
		/// </summary>
		protected object GetValue(Dictionary<string, object> data, string name, object defaultValue)
		{
			object rv = defaultValue;
			object value;
			if (data != null && data.TryGetValue(name, out value))
			{
				if (value == null)
				{
					Debug.LogWarning("Unexpected null value for property '" + name + "' in data." +
						"Encountered " + (value == null ? "NULL" : value.GetType().FullName) + " in " + JSON.Stringify(data));
					rv = defaultValue;
				}
				else
					rv = value;
			}

			return rv;
		}
	}
}
