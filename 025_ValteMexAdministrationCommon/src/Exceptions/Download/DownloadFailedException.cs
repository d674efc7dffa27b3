/*
 * Serializable exception for failed downloads with the standard constructor set. The protected
 * serialization constructor lets binary serialization rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Common.Exceptions.Download
{
    [Serializable]
    public class DownloadFailedException : Exception
    {
        public DownloadFailedException()
        { }

        public DownloadFailedException(string message)
            : base(message)
        { }

        public DownloadFailedException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected DownloadFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
