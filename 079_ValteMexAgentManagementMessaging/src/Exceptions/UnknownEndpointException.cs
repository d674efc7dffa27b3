/*
 * Reports a messaging endpoint the service does not know, carrying its id both in the message text
 * and in EndpointId. MakeCall in MessagingServiceProxy raises it when a service fault has type
 * UnknownEndpoint. The id travels through both serialization paths: as a data contract member, and
 * through the GetObjectData and deserialization constructor pair.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ValteMex.AgentManagement.Messaging.Contract.Exceptions
{
    /// <summary>
    /// Exception thrown when messaging endpoint does not exist.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = Namespaces.Default, Name = "UnknownEndpointException")]
    public class UnknownEndpointException : Exception
    {
        [DataMember(Name="EndpointId")]
        public string EndpointId { get; private set; }

        /// <summary>
        /// A null id formats as empty quotes in the message.
        /// </summary>
        public UnknownEndpointException(string endpointId)
            : base(string.Format("Messaging endpoint '{0}' is unknown.", endpointId))
        {
            EndpointId = endpointId;
        }

        public UnknownEndpointException(string endpointId, Exception innerException)
            : base(string.Format("Messaging endpoint '{0}' is unknown.", endpointId), innerException)
        {
            EndpointId = endpointId;
        }

        protected UnknownEndpointException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the key that GetObjectData writes; renaming one side without the other breaks
            // round-tripping.
            EndpointId = info.GetString("EndpointId");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Added after the base data so the deserialization constructor can read it back.
            info.AddValue("EndpointId", EndpointId);
        }
    }
}
