/*
 * Converts objects to and from XML text with XmlSerializer. Writing uses the object's runtime type
 * and reading uses the requested T, so the two must name compatible types.
 */
using System.IO;
using System.Xml.Serialization;

namespace ValteMex.Orion.Core.Common
{
	public static class Serializer
	{
		public static string ToXmlString(object o)
		{
			StringWriter writer = new StringWriter();
			XmlSerializer serializer = new XmlSerializer(o.GetType());
			serializer.Serialize(writer, o);
			return writer.ToString();
		}

		public static T FromXmlString<T>(string s)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			StringReader reader = new StringReader(s);
			return (T)serializer.Deserialize(reader);
		}
	}
}
