using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Downloader.Exceptions
{
    [Serializable]
    public class DownloadCancelledException : Exception
    {
        public DownloadCancelledException()
        { }

        public DownloadCancelledException(string message)
            : base(message)
        { }

        public DownloadCancelledException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected DownloadCancelledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
