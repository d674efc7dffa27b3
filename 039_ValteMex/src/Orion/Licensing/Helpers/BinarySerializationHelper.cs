/*
 * Converts objects to and from bytes with DataContractSerializer over the binary XML dictionary
 * format, so Deserialize must be called with the same type T that Serialize used. A null byte
 * array deserializes to default(T) without creating a serializer.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace ValteMex.Orion.Licensing.Helpers
{
    internal static class BinarySerializationHelper
    {
        public static byte[] Serialize<T>(T obj)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
                {
                    serializer.WriteObject(writer, obj);
                    // The writer buffers its output, so it is flushed before ToArray copies the
                    // stream; without the flush the tail of the data could be missing.
                    writer.Flush();
                    stream.Flush();
                    return stream.ToArray();
                }
            }
        }

        public static T Deserialize<T>(byte[] data)
        {
            if (data == null)
                return default(T);

            DataContractSerializer ser = new DataContractSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream(data))
            {
                // XmlDictionaryReaderQuotas.Max raises the reader's size and depth limits to their
                // maximums, so large payloads are not rejected by quota checks.
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
                {
                    return (T)ser.ReadObject(reader);
                }
            }
        }
    }
}
