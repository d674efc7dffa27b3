/*
 * Writes an XmlElement to JSON as a string holding its OuterXml and parses such a string back into
 * an XmlDocument, returning the document's first child node. A null or empty string reads as null,
 * and a value that is not an XmlElement is written as JSON null.
 */
using System;
using System.Xml;
using Newtonsoft.Json;

namespace ValteMex.Serialization.Json.Converters
{
    public class XmlElementConverter : JsonConverter
    {
        public override bool CanConvert(Type valueType)
        {
            return valueType == typeof(XmlElement);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var xmlText = serializer.Deserialize<string>(reader);
            if (string.IsNullOrEmpty(xmlText))
            {
                return null;
            }

            var xmlDocument = new XmlDocument();
            // With no resolver set, external entities and DTDs referenced by the text are not
            // fetched.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(xmlText);
            return xmlDocument.FirstChild;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, (value as XmlElement)?.OuterXml);
        }
    }
}
