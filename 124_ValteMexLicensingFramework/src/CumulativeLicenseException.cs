using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Indicates that only cumulative license was found.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class CumulativeLicenseException : ValteMexLicensingException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CumulativeLicenseException"/> class.
        /// </summary>
        public CumulativeLicenseException() : this("Only cumulative license was found.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CumulativeLicenseException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public CumulativeLicenseException(string message) : base(message, ErrorCode.LicenseIsCumulative)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CumulativeLicenseException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        internal CumulativeLicenseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CumulativeLicenseException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// The <paramref name="info"/> parameter is null.
        /// </exception>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">
        /// The class name is null or <see cref="P:System.Exception.HResult"/> is zero (0).
        /// </exception>
        [SecuritySafeCritical]
        protected CumulativeLicenseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
