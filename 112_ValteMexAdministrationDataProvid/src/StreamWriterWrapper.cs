/*
 * Adds IDisposableStreamWriter to SystemWrapper's StreamWriterWrap without new behaviour. Every
 * constructor passes its arguments unchanged to the matching base constructor. An instance can
 * therefore wrap an existing writer or open one over a stream or a file path, with an optional
 * append flag, encoding and buffer size.
 */
using SystemInterface.IO;
using System.Text;
using SystemWrapper.IO;

namespace ValteMex.Administration.DataProviders
{
    public class StreamWriterWrapper : StreamWriterWrap, IDisposableStreamWriter
    {
        /// <summary>
        /// Wraps a writer the caller has already created instead of opening a new one.
        /// </summary>
        public StreamWriterWrapper(System.IO.StreamWriter streamWriter) : base(streamWriter)
        {
        }

        public StreamWriterWrapper(System.IO.Stream stream) : base(stream)
        {
        }

        public StreamWriterWrapper(string path) : base(path)
        {
        }

        public StreamWriterWrapper(System.IO.Stream stream, Encoding encoding) : base(stream, encoding)
        {
        }

        public StreamWriterWrapper(string path, bool append) : base(path, append)
        {
        }

        public StreamWriterWrapper(System.IO.Stream stream, Encoding encoding, int bufferSize) : base(stream, encoding, bufferSize)
        {
        }

        public StreamWriterWrapper(string path, bool append, Encoding encoding) : base(path, append, encoding)
        {
        }

        public StreamWriterWrapper(string path, bool append, Encoding encoding, int bufferSize) : base(path, append, encoding, bufferSize)
        {
        }
    }
}
