/*
 * Exception for a missing certificate, with the usual four constructors. The parameterless one
 * supplies a fixed message about the certificate that protects the master key.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials.Exceptions
{
    [Serializable()]
    [ComVisible(true)]
    public class CertificateNotFoundException : Exception
    {
        public CertificateNotFoundException()
            : base("Certificate protecting master key not found in the system")
        {

        }

        public CertificateNotFoundException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Used when the exception is deserialized; it passes SerializationInfo to the base class
        /// and restores no fields of its own.
        /// </summary>
        protected CertificateNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public CertificateNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
