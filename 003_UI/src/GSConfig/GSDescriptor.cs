using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace GSConfig
{
	/// <summary>
	/// The gs client's descriptor: the JSON of the TextAsset as Contents, to which the platform subclass adds its
	/// store, OS, platform and app id, and the locale.
	/// </summary>
	public abstract class GSDescriptor
	{
		protected GSDescriptor(TextAsset gsDescriptorJSON)
		{
			Contents = JsonConvert.DeserializeObject<Dictionary<string, object>>(gsDescriptorJSON.text) ?? new Dictionary<string, object>();
			InitializePlatformValues();
			Contents["locale"] = Locale;
		}

		protected Dictionary<string, object> Contents { get; private set; }

		protected virtual string Locale
		{
			get { return System.Globalization.CultureInfo.CurrentCulture.Name; }
		}

		protected abstract void InitializePlatformValues();
	}
}
