using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

        /// <summary>
        /// Writes the object's XML into the stream; the stream stays open unless closeOutput.
        /// </summary>
        public static void ToXmlStream(object graph, IEnumerable<Type> knownTypes, bool closeOutput, Stream stream)
        {
            if (graph == null)
                throw new ArgumentNullException(nameof(graph));
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { CloseOutput = closeOutput }))
                new DataContractSerializer(graph.GetType(), knownTypes).WriteObject(writer, graph);
        }

        private static readonly ConcurrentDictionary<Type, Type[]> inheritedTypes = new ConcurrentDictionary<Type, Type[]>();

        static SerializationHelper()
        {
            // A newly loaded assembly may hold further subclasses.
            AppDomain.CurrentDomain.AssemblyLoad += (sender, args) => inheritedTypes.Clear();
        }

        /// <summary>
        /// The concrete types of the loaded assemblies that are (or derive from) baseType, as the
        /// known types of a contract declared with the base; kept until another assembly loads.
        /// </summary>
        public static IEnumerable<Type> GetAllInheritedTypesWithCache(Type baseType)
        {
            if (baseType == null)
                throw new ArgumentNullException(nameof(baseType));
            return inheritedTypes.GetOrAdd(baseType, type => AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(LoadableTypes)
                .Where(t => !t.IsAbstract && !t.ContainsGenericParameters && type.IsAssignableFrom(t))
                .ToArray());
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
