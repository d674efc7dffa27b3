/*
 * Packs call arguments into XML elements and unpacks XML results, with DataContractSerializer on
 * both sides. One call is ArgsStart, then any number of ArgsAdd, then ArgsEnd, which returns one
 * element per argument in the order added. Each ArgsAdd writes the value under a common "params"
 * root in a reused memory stream; ArgsEnd closes that root, parses the buffer back and returns the
 * root's children. RetConvert reads a single result element back into an object of the requested
 * type. Because the stream and writer persist between calls, one instance serves one call at a
 * time.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Runtime.Serialization;
using System.Xml.XPath;

namespace ValteMex.NTM.BusinessLayer.SWISIntegration
{
    public class ProxyMarshalHelper : IDisposable
    {
        /// <summary>
        /// Reused buffer that ArgsStart truncates before every call.
        /// </summary>
        private readonly MemoryStream _stream;
        /// <summary>
        /// Writes into _stream; Dispose does not close it.
        /// </summary>
        private readonly XmlTextWriter _writer;
        /// <summary>
        /// True until the first ArgsAdd writes the document start and the "params" root.
        /// </summary>
        private bool _empty;

        public ProxyMarshalHelper()
        {
            _stream = new MemoryStream();
            _writer = new XmlTextWriter(_stream, Encoding.UTF8);
            _empty = true;
        }

        public void Dispose()
        {
            _stream.Dispose();
        }

        public void ArgsStart()
        {
            // Both the position and the length are reset, so no bytes from the previous call stay
            // behind the new ones.
            _stream.Position = 0;
            _stream.SetLength(0);
            _empty = true;
        }

        public XmlElement[] ArgsEnd()
        {
            // With no arguments nothing was written, so there is no document to close or parse.
            if (_empty)
            {
                return new XmlElement[0];
            }

            // Closes the "params" element; the flush is needed before reading, or buffered text
            // would be missing from the stream.
            _writer.WriteEndElement();
            _writer.WriteEndDocument();
            _writer.Flush();

            // The stream is rewound so the reader starts at the document start, not at the end
            // where writing stopped.
            _stream.Position = 0;
            var doc = new XmlDocument();
            var reader = new XmlTextReader(_stream);

            doc.Load(reader);

            if (doc.DocumentElement != null)
            {
                // "*" selects only element children of "params", one for each serialized argument.
                var elements = doc.DocumentElement.SelectNodes("*");
                if (elements != null)
                {
                    var ret = new XmlElement[elements.Count];

                    var i = 0;
                    foreach (XmlElement element in elements)
                    {
                        ret[i] = element;

                        i++;
                    }

                    return ret;
                }
            }

            return new XmlElement[0];
        }

        public void ArgsAdd(Type argType, object argValue)
        {
            if (argType == null)
            {
                throw new ArgumentNullException("argType");
            }

            if (argValue == null)
            {
                throw new ArgumentNullException("argValue");
            }

            if (_empty)
            {
                _empty = false;
                _writer.WriteStartDocument();
                _writer.WriteStartElement("params");
            }

            // A new serializer is built for every argument, typed by argType, so the value must be
            // serializable as that declared type.
            var serializer = new DataContractSerializer(argType);

            // The element name follows the data contract of argType, not any parameter name, so
            // only the position of each argument identifies it.
            serializer.WriteObject(_writer, argValue);
        }

        public object RetConvert(Type retType, XmlElement retValue)
        {
            if (retValue == null)
            {
                return null;
            }

            // A null retType makes the DataContractSerializer constructor throw.
            var serializer = new DataContractSerializer(retType);

            var reader = retValue.CreateNavigator();

            // Passing false skips the check of the element name against retType's contract, so a
            // result element under any name is accepted.
            return serializer.ReadObject(reader.ReadSubtree(), false);
        }
    }
}
