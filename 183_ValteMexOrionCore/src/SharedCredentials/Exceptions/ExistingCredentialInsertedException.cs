/*
 * Internal exception whose default message says the credential was already added, and that a null
 * credential ID is needed to create a new one. The other constructors forward a message, an inner
 * exception or serialization data.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Exceptions
{
    // Constant error message
    internal class ExistingCredentialInsertedException : Exception, ISerializable
    {
        public ExistingCredentialInsertedException() :
            base("This credential has already been added to the database, set the credential ID to NULL if you want a new credential created from this one.") { }

        public ExistingCredentialInsertedException(string message)
            : base(message) { }

        protected ExistingCredentialInsertedException(SerializationInfo info,
            StreamingContext context) : base(info, context) { }

        public ExistingCredentialInsertedException(string message,
            Exception innerException) : base(message, innerException) { }
    }
}
