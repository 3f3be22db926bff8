/*
 * Maps value names to methods found by reflection. The constructor scans every instance method of
 * the concrete type, public or not, and wraps each method carrying a DataProvider attribute in a
 * delegate stored under the attribute's name. GetValue indexes the dictionary directly, so callers
 * check Provides first: an unregistered name throws KeyNotFoundException.
 */
namespace Analytics.Data
{
	using System.Collections.Generic;
	using System.Reflection;

	public abstract class BaseAnalyticsDataSource : AnalyticsDataSource
	{
		protected delegate object DataProvider(GameEvent gameEvent);

		private readonly Dictionary<string, DataProvider> providers = new Dictionary<string, DataProvider>();

		public BaseAnalyticsDataSource()
		{
			PopulateProviders();
		}

		public bool Provides(string name)
		{
			return providers.ContainsKey(name);
		}

		public object GetValue(string name, GameEvent gameEvent)
		{
			return providers[name].Invoke(gameEvent);
		}

		private void PopulateProviders()
		{
			var bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			MethodInfo[] methods = GetType().GetMethods(bindingFlags);
			foreach (MethodInfo method in methods)
			{
				PopulateForProvider(method);
			}
		}

		protected virtual void PopulateForProvider(MethodInfo method)
		{
			var attributes = method.GetCustomAttributes(typeof(DataProviderAttribute), false);
			foreach (DataProviderAttribute attribute in attributes)
			{
				BindMethod(method, attribute);
			}
		}

		private void BindMethod(MethodInfo method, DataProviderAttribute attribute)
		{
			// A later method with the same name replaces an earlier one. The call goes through
			// MethodInfo.Invoke, so the event must fit the method's parameter type, and exceptions
			// from the method arrive wrapped in TargetInvocationException.
			providers[attribute.Name] = delegate(GameEvent e)
			{
				return method.Invoke(this, new object[] {e});
			};
		}
	}
}
