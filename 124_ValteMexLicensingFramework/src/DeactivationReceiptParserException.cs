/*
 * Exception type for deactivation-receipt parsing, offering the usual message, inner-exception and
 * serialization constructors, each passed straight to the base licensing exception.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ValteMex.Licensing.Framework
{
    [Serializable()]
    internal class DeactivationReceiptParserException : ValteMexLicensingException
    {
        internal DeactivationReceiptParserException()
        {
        }

        internal DeactivationReceiptParserException(string message)
            : base(message)
        {
        }

        internal DeactivationReceiptParserException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Needed so the [Serializable] type can be rebuilt when deserialized.
        /// </summary>
        protected DeactivationReceiptParserException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
