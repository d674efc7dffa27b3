using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// <i>SystemException</i> that is thrown when DNS provider did not respond within given time frame.
    /// </summary>
    [Serializable]
    public class DnsNoResponseException : SystemException
    {
        /// <summary>
        /// Default constructor.  Creates an object with no exception message and no inner exception.
        /// </summary>
        public DnsNoResponseException()
            :
            base()
        {
        }

        /// <summary>
        /// Creates an exception object with the given inner exception.  The exception message
        /// will be derived from the innerException.
        /// </summary>
        /// <param name="innerException">An exception object that represents the reason the current
        /// exception was thrown.</param>
        public DnsNoResponseException(Exception innerException)
            : base(null, innerException)
        {
        }

        /// <summary>
        /// Creates an exception object with a specific exception message and an inner exception.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">An exception object that represents the reason the current
        /// exception was thrown.</param>
        public DnsNoResponseException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Protected constructor for serialization.
        /// </summary>
        /// <param name="info">Serialization assist</param>
        /// <param name="context">Streaming context</param>
        protected DnsNoResponseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
