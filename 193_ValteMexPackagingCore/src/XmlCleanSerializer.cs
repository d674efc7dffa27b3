/*
 * Wraps an XmlSerializer for type T with a fixed set of namespace prefixes. It converts T to and
 * from an XElement, a byte array or a stream. The two factory methods choose between no namespace
 * and the Orion packages namespace, which is used both as the serializer's default and as the
 * unprefixed mapping on output.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core
{
	public class XmlCleanSerializer<T>
	{
		private readonly XmlSerializerNamespaces XmlNamespaces;
		private readonly XmlSerializer XmlSerializer;

		public static XmlCleanSerializer<T> CreateForEmptyNamespaces()
		{
			var whiteNamespaces = new XmlSerializerNamespaces();
			return new XmlCleanSerializer<T>(whiteNamespaces, string.Empty);
		}

		public static XmlCleanSerializer<T> CreateForOrionNamespaces()
		{
			var orionNamespaces = new XmlSerializerNamespaces();
			// Mapping the empty prefix to this namespace writes elements unprefixed while they
			// still belong to it.
			orionNamespaces.Add(string.Empty, Namespaces.OrionPackagesNamespace);
			return new XmlCleanSerializer<T>(orionNamespaces, Namespaces.OrionPackagesNamespace);
		}

		public XmlCleanSerializer(XmlSerializerNamespaces namespaces, string defaultNamespace)
		{
			XmlNamespaces = namespaces;
			XmlSerializer = new XmlSerializer(typeof(T), defaultNamespace);
		}

		public T Deserialize(XElement xmlElement)
		{
			if (xmlElement == null)
			{
				throw new ArgumentNullException("xmlElement");
			}
			using (var reader = xmlElement.CreateReader())
			{
				return (T)XmlSerializer.Deserialize(reader);
			}
		}

		public XElement Serialize(T x)
		{
			using (var stream = new MemoryStream())
			{
				// The namespace mappings are applied only when writing; reading relies on the
				// serializer's default namespace.
				XmlSerializer.Serialize(stream, x, XmlNamespaces);
				// The stream must be rewound, or XElement.Load would start at the end and find no
				// XML.
				stream.Seek(0, SeekOrigin.Begin);

				return XElement.Load(stream);
			}
		}

		public T DeserializeBinary(Byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			using (var stream = new MemoryStream(data))
			{
				return (T)XmlSerializer.Deserialize(stream);
			}
		}

		public Byte[] SerializeBinary(T x)
		{
			using (var stream = new MemoryStream())
			{
				XmlSerializer.Serialize(stream, x, XmlNamespaces);
				stream.Seek(0, SeekOrigin.Begin);

				return stream.ToArray();
			}
		}

		public void SerializeToStream(T x, Stream output)
		{
			XmlSerializer.Serialize(output, x, XmlNamespaces);
			// Rewinds the caller's stream so it can be read back straight away, which requires a
			// seekable stream.
			output.Seek(0, SeekOrigin.Begin);
		}

		public T DeserializeFromStream(Stream input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			return (T)XmlSerializer.Deserialize(input);
		}
	}
}
