/*
 * Declares an internal, serializable exception that derives from ValteMexLicensingException, so
 * handlers for that base type also catch it; every constructor just forwards its arguments to the
 * base.
 */
namespace ValteMex.Licensing.Framework
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class DeactivationReceiptParserException : ValteMexLicensingException
    {
        internal DeactivationReceiptParserException()
        {
        }

        internal DeactivationReceiptParserException(string message) : base(message)
        {
        }

        internal DeactivationReceiptParserException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds an instance during runtime deserialization; without this constructor, a
        /// formatter could not restore the object even though the type is marked Serializable.
        /// </summary>
        protected DeactivationReceiptParserException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }
    }
}
