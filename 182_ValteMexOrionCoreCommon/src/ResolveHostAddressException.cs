using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// A host name or address list that gives no usable IP address.
    /// </summary>
    [Serializable]
    public class ResolveHostAddressException : Exception
    {
        public ResolveHostAddressException(string message) : base(message)
        {
        }

        public ResolveHostAddressException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ResolveHostAddressException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
