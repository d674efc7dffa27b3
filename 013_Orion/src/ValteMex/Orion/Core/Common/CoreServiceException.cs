using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// A failure inside an Orion service; when it wraps another exception, the fault sent to the
    /// client describes the inner one.
    /// </summary>
    [Serializable]
    public class CoreServiceException : Exception
    {
        public CoreServiceException(string message) : base(message)
        {
        }

        public CoreServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected CoreServiceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
