using System;
using System.Runtime.Serialization;

namespace ValteMex.Data.SubscriptionSWQL
{
    /// <summary>
    /// Signals a subscription query that cannot be accepted. Each message constructor passes the
    /// message to the base twice and uses the invalid-arguments error code, optionally wrapping an
    /// inner exception.
    /// </summary>
    [Serializable]
    public class InvalidSubscriptionQueryException : SwisException
    {
        public InvalidSubscriptionQueryException()
        { }

        public InvalidSubscriptionQueryException(string message)
            : base(message, message, ValteMex.Data.ErrorCode.InvalidArguments)
        { }

        public InvalidSubscriptionQueryException(string message, Exception inner)
            : base(message, message, ValteMex.Data.ErrorCode.InvalidArguments, inner)
        { }

        /// <summary>
        /// Serialization constructor used when a serialized instance is rebuilt. It hands the
        /// stored data to the base class.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        protected InvalidSubscriptionQueryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
