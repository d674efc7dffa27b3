using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using ValteMex.Orion.Licensing.Contract;

namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Serialization constructor keeps the exception usable across remoting and service boundaries.
    /// </summary>
    [Serializable] 
    [ExcludeFromCodeCoverage]
    public class AuthorizationException : Exception
    { 
        public AuthorizationException() {}
        public AuthorizationException(string message) : base(message) {}
        public AuthorizationException(string message, Exception innerException) : base(message, innerException) {}

        [SecuritySafeCritical]
        protected AuthorizationException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
