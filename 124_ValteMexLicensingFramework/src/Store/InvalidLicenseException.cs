/*
 * Defines the exception raised for an invalid license. Only the parameterless constructor sets the
 * InvalidLicense code itself.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Licensing.Framework.Store
{
    /// <summary>
    /// This exception is thrown when a license is invalid.
    /// </summary>
    [Serializable]
    class InvalidLicenseException : ValteMexLicensingException
    {
        public InvalidLicenseException()
            : base()
        {
            this.ErrorCode = ErrorCode.InvalidLicense;
        }

        /// <summary>
        /// The caller picks the code here, so it need not be InvalidLicense.
        /// </summary>
        public InvalidLicenseException(string message, ErrorCode code)
            : base(message, code)
        {
        }
        public InvalidLicenseException(string message, ErrorCode code, Exception innerException)
            : base(message, code, innerException) { }

        protected InvalidLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
