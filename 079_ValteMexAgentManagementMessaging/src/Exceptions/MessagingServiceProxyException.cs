/*
 * Base type for errors raised by the messaging service proxy, so callers can catch one type for
 * connection failures and other proxy errors; each constructor forwards to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.AgentManagement.Messaging.Contract.Exceptions
{
    /// <summary>
    /// Base exception for all exceptions thrown in <see cref="MessagingServiceProxy"/>.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = Namespaces.Default, Name = "MessagingServiceProxyException")]
    public class MessagingServiceProxyException : Exception
    {
        /// <summary>
        /// Gives a generic message when the thrower has nothing more specific.
        /// </summary>
        public MessagingServiceProxyException()
            : base("An error occured in MessagingService proxy.")
        {

        }

        public MessagingServiceProxyException(string message)
            : base(message)
        {
            
        }

        public MessagingServiceProxyException(string message, Exception innerException)
            : base(message, innerException)
        {
            
        }

        /// <summary>
        /// Protected so derived types, such as the connection exception, can chain their
        /// deserialization constructors to it.
        /// </summary>
        protected MessagingServiceProxyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            
        }

    }
}
