/*
 * Dictionary that reads and writes itself as XML through IXmlSerializable, so XmlSerializer can
 * handle it. Each entry becomes an item element holding the key, the full name of the value's
 * runtime type and the value itself. This lets values of derived types round-trip. Reading checks
 * that the named type resolves and fits TValue before deserializing the value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ValteMex.Netflow.Contracts.Serialization
{
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue>
           : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Keys share one serializer for TKey; each value gets its own serializer because value
            // types can differ per entry.
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));

            // Captured before Read moves past the wrapper; an empty wrapper has no end tag to
            // consume, so reading stops there.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
            {
                return;
            }

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("type");
                string valueTypeName = reader.ReadContentAsString();
                // A type name without an assembly resolves only in the calling assembly or the
                // core library; a null result or a type not assignable to TValue throws
                // XmlException.
                Type valueType = Type.GetType(valueTypeName);
                if (valueType == null || !typeof(TValue).IsAssignableFrom(valueType))
                {
                    throw new XmlException($"Type '{valueTypeName}' is not a valid value type for this dictionary.");
                }
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                XmlSerializer valueSerializer = new XmlSerializer(valueType);
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Add throws on a duplicate key, so a document that repeats a key fails to load.
                Add(key, value);

                reader.ReadEndElement();
                // Skips whitespace so the loop test sees either the next item or the wrapper's end
                // tag.
                reader.MoveToContent();
            }
            // Consumes the wrapper's own end tag.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes no wrapper element; the caller's serializer supplies it.
            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                // Serializes with the key's runtime type while ReadXml uses TKey, so keys must be
                // exactly TKey to round-trip.
                XmlSerializer keySerializer = new XmlSerializer(key.GetType());
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("type");
                TValue value = this[key];
                // A null value throws here, so every value must be non-null to write.
                Type valueType = value.GetType();
                // Writes only the FullName, without the assembly, and ReadXml passes this name to
                // Type.GetType.
                writer.WriteString(valueType.FullName);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                XmlSerializer valueSerializer = new XmlSerializer(valueType);
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
