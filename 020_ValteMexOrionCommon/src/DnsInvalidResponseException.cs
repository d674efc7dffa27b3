using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// SWException that is thrown when some wrong response is received from DNS provider.
    /// </summary>    
    public class DnsInvalidResponseException : SWException
    {
        /// <summary>
        /// Default constructor.  Creates an object with no exception message and no inner exception.
        /// </summary>
        public DnsInvalidResponseException(): 
            base()
        { 
        }

        /// <summary>
        /// Creates an exception object with the given inner exception.  The exception message
        /// will be derived from the innerException.
        /// </summary>
        /// <param name="innerException">An exception object that represents the reason the current
        /// exception was thrown.</param>
        public DnsInvalidResponseException(Exception innerException)
            : base(null, innerException)
        {
        }

        /// <summary>
        /// Creates an exception object with a specific exception message and an inner exception.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">An exception object that represents the reason the current
        /// exception was thrown.</param>
        public DnsInvalidResponseException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Protected constructor for serialization.
        /// </summary>
        /// <param name="info">Serialization assist</param>
        /// <param name="context">Streaming context</param>
        protected DnsInvalidResponseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
