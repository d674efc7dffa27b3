/*
 * Reports a missing certificate. The parameterless constructor supplies a fixed message about the
 * certificate that protects the master key. The others pass a message, an inner exception or
 * serialization data on to Exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Exceptions
{
    [Serializable]
    [ComVisible(true)]
    public class CertificateNotFoundException : Exception
    {
        public CertificateNotFoundException() : 
            base("Certificate protecting master key not found in the system") { }
         
        public CertificateNotFoundException(string message) 
            : base(message) { }

        protected CertificateNotFoundException(SerializationInfo info, 
            StreamingContext context) : base(info, context) { }

        public CertificateNotFoundException(string message, 
            Exception innerException) : base(message, innerException) { }
    }
}
