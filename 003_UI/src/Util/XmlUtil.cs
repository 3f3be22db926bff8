/*
 * Deserializes XML text, or a TextAsset's text, into T with XmlSerializer.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Util
{
	public static class XmlUtil
	{
		public static T Deserialize<T>(TextAsset xmlAsset)
		{
			return Deserialize<T>(xmlAsset.text);
		}
		
		public static T Deserialize<T>(string xmlText)
		{
			using (var textReader = new StringReader(xmlText)) {
				// DTDs are parsed, while the null resolver keeps the external resources they
				// reference from being fetched.
				var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
				using (var xmlReader = XmlReader.Create(textReader, settings)) {
					var serializer = new XmlSerializer(typeof(T));
					return (T)serializer.Deserialize(xmlReader);
				}
			}
		}
	}
}
