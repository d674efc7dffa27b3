using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Downloader.Exceptions
{
    [Serializable]
    public class CannotComputeChecksumException : Exception
    {
        public CannotComputeChecksumException()
        { }

        public CannotComputeChecksumException(string message)
            : base(message)
        { }

        public CannotComputeChecksumException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected CannotComputeChecksumException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
