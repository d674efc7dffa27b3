/*
 * Converts object graphs to and from XML strings with DataContractSerializer, optionally with
 * known types and object-reference tracking. Parameterless overloads pass an empty known-type
 * list, and the three-argument write overload defaults to no reference tracking. A static
 * constructor subscribes to AssemblyLoad, so each assembly loaded afterwards sets a shared flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;

namespace ValteMex.NTM.NAIntegrationLogic.Helpers;

public static class SerializationHelper
{
  /// <summary>
  /// Set to 1 by the assembly-load handler.
  /// </summary>
  private static int _inheritedTypesCacheClear;

  static SerializationHelper()
  {
    AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(SerializationHelper.CurrentDomain_AssemblyLoad);
  }

  /// <summary>
  /// AssemblyLoad can fire on any thread, so the flag is written with Interlocked to keep the write
  /// atomic.
  /// </summary>
  private static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
  {
    Interlocked.Exchange(ref SerializationHelper._inheritedTypesCacheClear, 1);
  }

  public static string ToXmlString(object graph)
  {
    return SerializationHelper.ToXmlString(graph, new List<Type>());
  }

  public static string ToXmlString(object graph, IEnumerable<Type> knownTypes)
  {
    return SerializationHelper.ToXmlString(graph, knownTypes, false);
  }

  public static string ToXmlString(object graph, IEnumerable<Type> knownTypes, bool trackReferences)
  {
    if (graph == null)
      throw new ArgumentNullException(nameof (graph));
    if (knownTypes == null)
      throw new ArgumentNullException(nameof (knownTypes));
    // With tracking on, the serializer preserves object references, uses root name
    // "ArrayOfanyType" in the serialization arrays namespace whatever the graph type, and allows
    // at most 1,000,000 objects in the graph.
    DataContractSerializer contractSerializer = !trackReferences ? new DataContractSerializer(graph.GetType(), knownTypes) : new DataContractSerializer(graph.GetType(), "ArrayOfanyType", "http://schemas.microsoft.com/2003/10/Serialization/Arrays", knownTypes, 1000000, false, true, null);
    using (MemoryStream baseStream = new MemoryStream())
    {
      contractSerializer.WriteObject(baseStream, graph);
      // The stream is rewound so the reader starts from the first written byte rather than the
      // end.
      baseStream.Position = 0L;
      return new StreamReader(baseStream).ReadToEnd();
    }
  }

  public static T FromXmlString<T>(string xml)
  {
    return SerializationHelper.FromXmlString<T>(xml, new List<Type>());
  }

  public static T FromXmlString<T>(string xml, IEnumerable<Type> knownTypes)
  {
    // An empty string is rejected with ArgumentNullException, the same as null.
    if (string.IsNullOrEmpty(xml))
      throw new ArgumentNullException(nameof (xml));
    if (knownTypes == null)
      throw new ArgumentNullException(nameof (knownTypes));
    DataContractSerializer contractSerializer = new DataContractSerializer(typeof (T), knownTypes);
    // The string is re-encoded as UTF-8 bytes before deserializing.
    using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
      return (T) contractSerializer.ReadObject(memoryStream);
  }

  public static T FromXmlString<T>(Stream stream, IEnumerable<Type> knownTypes)
  {
    if (stream == null)
      throw new ArgumentNullException(nameof (stream));
    // The caller owns the stream and its position; it is read from wherever it currently stands
    // and is not disposed.
    return (T) new DataContractSerializer(typeof (T), knownTypes).ReadObject(stream);
  }
}
