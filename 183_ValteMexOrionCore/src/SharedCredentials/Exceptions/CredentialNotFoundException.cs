/*
 * KeyManager throws this when a key id or purpose has no records, or has none it can decrypt. The
 * parameterless constructor uses a fixed not-found message, and the rest mirror Exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Exceptions
{
    [Serializable]
    [ComVisible(true)]
    public class CredentialNotFoundException : Exception, ISerializable
    {
        public CredentialNotFoundException() : 
            base("Credential not found in Orion database") { }
         
        public CredentialNotFoundException(string message) 
            : base(message) { }

        protected CredentialNotFoundException(SerializationInfo info, 
            StreamingContext context) : base(info, context) { }

        public CredentialNotFoundException(string message, 
            Exception innerException) : base(message, innerException) { }
    }
}
