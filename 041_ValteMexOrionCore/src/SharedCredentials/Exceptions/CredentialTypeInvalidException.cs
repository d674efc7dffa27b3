/*
 * Internal exception for a CredentialProperty attribute placed on a property type it does not
 * support, with the usual four constructors. Its parameterless form supplies a fixed message, and
 * the type is not visible outside this assembly.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
//// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Core.SharedCredentials.Exceptions
{
    [Serializable()]
    [ComVisible(true)]
    internal class CredentialTypeInvalidException : Exception, ISerializable
    {
        public CredentialTypeInvalidException()
            : base("CredentialProperty attribute invalid for this type of property.")
        {

        }
        public CredentialTypeInvalidException(string message)
            : base(message)
        {

        }
        /// <summary>
        /// Used when the exception is deserialized; it only forwards SerializationInfo to the base,
        /// since no extra fields are kept.
        /// </summary>
        protected CredentialTypeInvalidException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }

        public CredentialTypeInvalidException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
