using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace ValteMex.JobEngine.Serialization
{
	/// <summary>
	/// Converts data contracts to and from their XML form with the DataContractSerializer.
	/// </summary>
	public static class SerializationHelper<T>
	{
		private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(T));

		public static string ToXmlString(T value)
		{
			using (var writer = new StringWriter())
			{
				using (var xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true }))
				{
					Serializer.WriteObject(xmlWriter, value);
				}
				return writer.ToString();
			}
		}

		public static T FromXml(string xml)
		{
			using (var reader = XmlReader.Create(new StringReader(xml)))
			{
				return (T)Serializer.ReadObject(reader);
			}
		}

		public static T FromXml(XmlElement element)
		{
			using (var reader = new XmlNodeReader(element))
			{
				return (T)Serializer.ReadObject(reader);
			}
		}
	}
}
