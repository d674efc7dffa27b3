/*
 * Exception for credential data whose stored state is inconsistent, with the usual four
 * constructors. The parameterless form gives a fixed message saying the database information is
 * inconsistent.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Exceptions
{
    [Serializable()]
    [ComVisible(true)]
    public class CredentialStorageCorruptException :Exception, ISerializable
    {
        public CredentialStorageCorruptException()
            : base("Credential information in Orion database is in an inconsistent state.")
        {

        }

        public CredentialStorageCorruptException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Used when the exception is deserialized; it forwards SerializationInfo unchanged, since
        /// the class adds no fields of its own.
        /// </summary>
        protected CredentialStorageCorruptException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public CredentialStorageCorruptException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
