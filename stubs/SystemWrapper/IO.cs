// Stands in for the SystemWrapper/SystemInterface library (interfaces in SystemInterface.IO,
// wrappers in SystemWrapper.IO): each wrapper hands its calls to the System.IO class it wraps.
using System;
using System.IO;

namespace SystemInterface.IO
{
    public interface IStreamReader : IDisposable
    {
        StreamReader StreamReaderInstance { get; }
    }

    public interface IStreamWriter : IDisposable
    {
        StreamWriter StreamWriterInstance { get; }
    }
}

namespace SystemWrapper.IO
{
    using SystemInterface.IO;

    public class StreamReaderWrap : IStreamReader
    {
        public StreamReaderWrap(StreamReader streamReader)
        {
            StreamReaderInstance = streamReader;
        }

        public StreamReader StreamReaderInstance { get; }

        public void Dispose()
        {
            StreamReaderInstance.Dispose();
        }
    }
}
