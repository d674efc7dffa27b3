/*
 * Exception for a credential that cannot be found, with the usual four constructors. KeyManager
 * throws it when no key record exists for an ID or purpose, or when none of the matching records
 * can be decrypted.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;


namespace ValteMex.Orion.Core.SharedCredentials.Exceptions
{
    [Serializable()]
    [ComVisible(true)]
    public class CredentialNotFoundException : Exception, ISerializable
    {
        public CredentialNotFoundException()
            : base("Credential not found in Orion database")
        {
        }

        public CredentialNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Used when the exception is deserialized; it only forwards SerializationInfo to the base
        /// class, since the class adds no fields.
        /// </summary>
        protected CredentialNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public CredentialNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
