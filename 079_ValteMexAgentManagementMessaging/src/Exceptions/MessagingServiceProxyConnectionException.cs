/*
 * Signals that the proxy has no open channel to the messaging service. MakeCall in
 * MessagingServiceProxy throws it with its own text, and subscribing swallows it because
 * registrations are replayed after the next connect.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.AgentManagement.Messaging.Contract.Exceptions
{
    /// <summary>
    /// Exception thrown when the proxy can't connect.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = Namespaces.Default, Name = "MessagingServiceProxyConnectionException")]
    public class MessagingServiceProxyConnectionException : MessagingServiceProxyException
    {
        /// <summary>
        /// Used only by the parameterless constructor; the other constructors take the caller's
        /// message.
        /// </summary>
        private const string DefaultMessageBase = "Connection to messaging service was lost. Reconnection is in progress.";

        public MessagingServiceProxyConnectionException()
            : base(DefaultMessageBase)
        {

        }

        public MessagingServiceProxyConnectionException(string message)
            : base(message)
        {
            
        }

        public MessagingServiceProxyConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
            
        }

        /// <summary>
        /// Chains to the protected base constructor so the message and inner exception survive
        /// serialization.
        /// </summary>
        protected MessagingServiceProxyConnectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            
        }
    }
}
