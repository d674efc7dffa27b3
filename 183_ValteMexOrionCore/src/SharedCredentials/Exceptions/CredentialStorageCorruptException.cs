/*
 * Signals inconsistent credential data. The parameterless constructor uses a fixed message and the
 * others forward to Exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Exceptions
{
    [Serializable]
    [ComVisible(true)]
    public class CredentialStorageCorruptException : Exception, ISerializable
    {
        public CredentialStorageCorruptException() : 
            base("Credential information in Orion database is in an inconsistent state.") { }
         
        public CredentialStorageCorruptException(string message) 
            : base(message) { }

        /// <summary>
        /// The protected constructor rebuilds the exception during runtime serialization of this
        /// [Serializable] type.
        /// </summary>
        protected CredentialStorageCorruptException(SerializationInfo info, 
            StreamingContext context) : base(info, context) { }

        public CredentialStorageCorruptException(string message, 
            Exception innerException) : base(message, innerException) { }
    }
}
