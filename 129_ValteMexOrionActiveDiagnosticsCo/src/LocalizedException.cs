/*
 * General exception that pairs a display message, handled by the base Exception, with an optional
 * logging message read through LogginMessage. Only the two constructors that take the logging text
 * set it. All other constructors, including the deserialization one, leave it null.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    /// <summary>
    /// This exception will be displayed with localized validation message.
    /// </summary>
    public class LocalizedException : Exception, ILocalizedDiagnosticsException
    {
        private readonly string _logginMessage;

        public LocalizedException()
        {
        }

        public LocalizedException(string exceptionMessage)
            : base(exceptionMessage)
        {
        }

        public LocalizedException(string exceptionMessage, string logginExceptionMessage)
            : this(exceptionMessage)
        {
            _logginMessage = logginExceptionMessage;
        }

        public LocalizedException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

        public LocalizedException(string exceptionMessage, string logginExceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
            _logginMessage = logginExceptionMessage;
        }

        public LocalizedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Implementation of ILocalizedDiagnosticsException

        /// <summary>
        /// Virtual, so a subclass may override it; here it returns the stored field, which may be
        /// null.
        /// </summary>
        public virtual string LogginMessage
        {
            get { return _logginMessage; }
        }

        #endregion
    }
}
