/*
 * Exception type for license failures that forwards each constructor, including the serialization
 * one, to SWException and adds a factory for the element-limit case.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common
{
    public class LicenseException : SWException
    {
        private const string ElementCountExceededMsg = "The maximum number of licensed elements has been exceeded.";

        public LicenseException() { }

        public LicenseException(string exceptionMessage)
            : base(exceptionMessage) { }

        public LicenseException(string exceptionMessage, string localizedExceptionMessage)
            : base(exceptionMessage, localizedExceptionMessage) { }

        public LicenseException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException) { }

        /// <summary>
        /// Pairs the fixed English message with a localized resource string through the two-message
        /// base constructor, so callers get both forms from one call.
        /// </summary>
        public static LicenseException FromElementsExceeded(int maxElements)
        {
            return new LicenseException(ElementCountExceededMsg, Resources.LIBCODE_PS0_1);
        }

        protected LicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
