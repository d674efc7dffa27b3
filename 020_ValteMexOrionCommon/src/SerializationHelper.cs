using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Turns data contracts into XML text and back with the DataContractSerializer, as job
    /// configurations, job results and settings are stored and passed on.
    /// </summary>
    public static class SerializationHelper
    {
        public static string ToXmlString(object graph)
        {
            return ToXmlString(graph, new List<Type>());
        }

        public static string ToXmlString(object graph, IEnumerable<Type> knownTypes)
        {
            if (graph == null)
                throw new ArgumentNullException(nameof(graph));
            if (knownTypes == null)
                throw new ArgumentNullException(nameof(knownTypes));
            var serializer = new DataContractSerializer(graph.GetType(), knownTypes);
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, graph);
                stream.Position = 0L;
                return new StreamReader(stream).ReadToEnd();
            }
        }

        public static T FromXmlString<T>(string xml)
        {
            return FromXmlString<T>(xml, new List<Type>());
        }

        public static T FromXmlString<T>(string xml, IEnumerable<Type> knownTypes)
        {
            if (string.IsNullOrEmpty(xml))
                throw new ArgumentNullException(nameof(xml));
            if (knownTypes == null)
                throw new ArgumentNullException(nameof(knownTypes));
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                return FromXmlString<T>(stream, knownTypes);
        }

        public static T FromXmlString<T>(Stream stream, IEnumerable<Type> knownTypes)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            return (T)new DataContractSerializer(typeof(T), knownTypes).ReadObject(stream);
        }

        /// <summary>
        /// Reads the object at the reader; with verifyObjectName false the root element may have any name.
        /// </summary>
        public static T FromXmlString<T>(XmlReader reader, bool verifyObjectName, IEnumerable<Type> knownTypes)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            return (T)new DataContractSerializer(typeof(T), knownTypes).ReadObject(reader, verifyObjectName);
        }
    }
}
