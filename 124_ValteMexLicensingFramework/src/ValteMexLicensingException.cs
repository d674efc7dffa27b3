using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Indicates that an error occured within the framework.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class ValteMexLicensingException : Exception
    {
        /// <summary>
        /// Defaults to ErrorCode.Success (0) when a constructor that takes no code is used.
        /// </summary>
        private ErrorCode code;

        /// <summary>
        /// Gets/sets error code which indicates what happened.
        /// </summary>
        /// <value></value>
        /// <returns>ValteMex.Licensing.Framework.ErrorCode</returns>
        public ErrorCode ErrorCode
        {
            // The setter lets derived exceptions and callers assign the code after construction.
            get { return this.code; }
            set { this.code = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValteMexLicensingException"></see> class.
        /// </summary>
        public ValteMexLicensingException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ValteMex.Licensing.Framework.ValteMexLicensingException class with a specified error message.
        /// </summary>
        /// <param name="message">
        /// The message that describes the error.
        /// </param>
        public ValteMexLicensingException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ValteMex.Licensing.Framework.ValteMexLicensingException class with a specified error message and error code.
        /// </summary>
        /// <param name="message">
        /// The message that describes the error.
        /// </param>
        /// <param name="code">ValteMex.Licensing.Framework.ErrorCode which indicates what happened.</param>
        public ValteMexLicensingException(string message, ErrorCode code) : base(message)
        {
            // The message and the code are independent. Any ErrorCode value is accepted, including
            // ones that are not defined.
            this.code = code;
        }

        /// <summary>
        /// Initializes a new instance of the ValteMex.Licensing.Framework.ValteMexLicensingException class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public ValteMexLicensingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ValteMex.Licensing.Framework.ValteMexLicensingException class with a specified error message, error code and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="code">The error code of the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public ValteMexLicensingException(string message, ErrorCode code, Exception innerException) : base(message, innerException)
        {
            // This is the only base constructor that takes both a code and an inner exception.
            this.code = code;
        }

        /// <summary>
        /// Initializes a new instance of the ValteMex.Licensing.Framework.ValteMexLicensingException class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// The <paramref name="info"/> parameter is null.
        /// </exception>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">
        /// The class name is null or <see cref="P:System.Exception.HResult"/> is zero (0).
        /// </exception>
        [System.Security.SecuritySafeCritical]
        protected ValteMexLicensingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Restores the code written by GetObjectData under the key "code". A stream without
            // that key makes GetInt32 throw SerializationException.
            if (info != null)
            {
                // The code is stored as its numeric value, so reordering or inserting ErrorCode
                // members changes the meaning of codes already serialized. Only appending new
                // members keeps them stable.
                this.code = (ErrorCode)info.GetInt32("code");
            }
        }

        /// <summary>
        /// Sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// The <paramref name="info"/> parameter is null.
        /// </exception>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data has to be written for Exception's deserialization constructor to
            // succeed. This class then adds only the code.
            base.GetObjectData(info, context);

            if (info != null)
            {
                // Written as an int to match the GetInt32 read in the deserialization constructor.
                info.AddValue("code", (int)this.code);
            }
        }

        /// <summary>
        /// Gets the description of the error code provided by this library.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <returns>Description of the error code.</returns>
        public static string GetDescription(ErrorCode code)
        {
            // Returns the enum member name, for example "LicenseIsExpired", not the XML doc text.
            // Undefined values come back as their number.
            return code.ToString();
        }
    }
}
