using System;
using System.Collections.Concurrent;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    /// <summary>
    /// One XmlSerializer per property type. Values are stored as "stripped" XML: no XML
    /// declaration and no namespace attributes, e.g. "&lt;string&gt;public&lt;/string&gt;".
    /// </summary>
    internal class XmlStrippedSerializerCache
    {
        private readonly ConcurrentDictionary<Type, XmlStrippedSerializer> _serializers = new ConcurrentDictionary<Type, XmlStrippedSerializer>();

        public XmlStrippedSerializer GetSerializer(Type type)
        {
            return _serializers.GetOrAdd(type, t => new XmlStrippedSerializer(t));
        }
    }

    internal class XmlStrippedSerializer
    {
        private static readonly XmlSerializerNamespaces NoNamespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
        private readonly XmlSerializer _serializer;

        public XmlStrippedSerializer(Type type)
        {
            _serializer = new XmlSerializer(type);
        }

        public string SerializeToStrippedXml(object value)
        {
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (var text = new StringWriter())
            {
                using (var writer = XmlWriter.Create(text, settings))
                {
                    _serializer.Serialize(writer, value, NoNamespaces);
                }
                return text.ToString();
            }
        }

        public object DeserializeFromStrippedXml(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return _serializer.Deserialize(reader);
            }
        }
    }
}
