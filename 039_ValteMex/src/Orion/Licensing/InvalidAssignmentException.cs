/*
 * Exception for invalid assignments in licensing code. It offers the three standard constructors
 * plus the serialization constructor, so instances can be serialized, and it adds no fields or
 * behaviour beyond Exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;

namespace ValteMex.Orion.Licensing
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class InvalidAssignmentException : Exception
    {
        public InvalidAssignmentException()
        {
        }

        public InvalidAssignmentException(string message)
            : base(message)
        {
        }

        public InvalidAssignmentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        [SecuritySafeCritical]
        protected InvalidAssignmentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
