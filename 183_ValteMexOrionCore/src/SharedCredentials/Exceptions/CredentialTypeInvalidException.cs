using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Exceptions
{
    [Serializable]
    [ComVisible(true)]
    // Constant error message
    // Used to indicate misconfigured clients, so this should not be seen by users - if it appears it is a programmatic error
    internal class CredentialTypeInvalidException : Exception, ISerializable
    {
        /// <summary>
        /// The default message says a CredentialProperty attribute doesn't fit the property it is
        /// on.
        /// </summary>
        public CredentialTypeInvalidException() : 
            base("CredentialProperty attribute invalid for this type of property.") { }
         
        public CredentialTypeInvalidException(string message)
            : base(message) { }

        /// <summary>
        /// The serialization constructor is needed because the type is marked Serializable.
        /// </summary>
        protected CredentialTypeInvalidException(SerializationInfo info,
            StreamingContext context) : base(info, context) { }

        public CredentialTypeInvalidException(string message,
            Exception innerException) : base(message, innerException) { }
    }
}
