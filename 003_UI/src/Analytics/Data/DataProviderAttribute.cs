using System;

namespace Analytics.Data
{
	/// <summary>
	/// Tags a data source method as the provider of the analytics key Name; one method may serve several keys.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class DataProviderAttribute : Attribute
	{
		public DataProviderAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
