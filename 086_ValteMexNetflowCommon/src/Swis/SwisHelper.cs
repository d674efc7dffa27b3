/*
 * Converts objects to and from the XmlElement form that SWIS verb calls use, with
 * DataContractSerializer, going through an in-memory XML string in each direction.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Text;

namespace ValteMex.Netflow.Common.Swis
{
    public static class SwisHelper
    {
        public static XmlElement SerializeObjectForSWIS(object o)
        {
            // The serializer is built for the runtime type, so a derived instance is written as
            // its own type; a null argument throws at GetType.
            var serializer = new DataContractSerializer(o.GetType());

            var result = new StringBuilder();

            using (var xw = XmlWriter.Create(result))
            {
                serializer.WriteObject(xw, o);
            }

            // Loading the string into an XmlDocument gives a standalone element whose root is the
            // serialized object.
            var xml = new XmlDocument();
            xml.Load(new StringReader(result.ToString()));
            return xml.DocumentElement;
        }

        public static T DeserializeObjectFromSWIS<T>(XmlElement o)
        {
            // Expects a root element named Return in the given namespace, allows up to 32767 items
            // in the object graph, does not ignore extension data, preserves object references and
            // uses no surrogate.
            DataContractSerializer serializer = new DataContractSerializer(typeof(T),
                "Return",
                "http://schemas.datacontract.org/2004/07/ValteMex.InformationService.Contract",
                new[] { typeof(T) },
                32767,
                false,
                true,
                null);

            var result = new StringBuilder();

            using (var xw = XmlWriter.Create(result))
            {
                o.WriteTo(xw);
            }

            // The element is written out and read back as text so the serializer sees it as a
            // complete document.
            return (T)serializer.ReadObject(XmlReader.Create(new StringReader(result.ToString())));
        }
    }
}
