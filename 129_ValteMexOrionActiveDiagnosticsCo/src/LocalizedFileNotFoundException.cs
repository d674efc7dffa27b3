/*
 * File-not-found exception with a user-facing message and an optional separate logging message, in
 * the same shape as the general and argument variants. Only the message and inner exception are
 * passed to FileNotFoundException, so FileName stays unset. LogginMessage is null unless a
 * constructor taking the logging text was used.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    /// <summary>
    /// This exception will be displayed with localized validation message.
    /// </summary>
    public class LocalizedFileNotFoundException : FileNotFoundException, ILocalizedDiagnosticsException
    {
        private readonly string _logginMessage;

        public LocalizedFileNotFoundException()
        {
        }

        public LocalizedFileNotFoundException(string exceptionMessage)
            : base(exceptionMessage)
        {
        }

        public LocalizedFileNotFoundException(string exceptionMessage, string logginExceptionMessage)
            : this(exceptionMessage)
        {
            _logginMessage = logginExceptionMessage;
        }

        public LocalizedFileNotFoundException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

        /// <summary>
        /// This overload calls the base directly instead of chaining, so this assignment is the
        /// only place it sets the logging text.
        /// </summary>
        public LocalizedFileNotFoundException(string exceptionMessage, string logginExceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
            _logginMessage = logginExceptionMessage;
        }

        public LocalizedFileNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Implementation of ILocalizedDiagnosticsException

        public virtual string LogginMessage
        {
            get { return _logginMessage; }
        }

        #endregion
    }
}
