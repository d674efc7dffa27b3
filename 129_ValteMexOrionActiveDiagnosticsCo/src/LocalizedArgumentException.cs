/*
 * Argument exception that carries two texts: the user-facing message, handled by
 * ArgumentException, and an optional separate logging message exposed through LogginMessage.
 * Constructors that do not take the logging text leave it null. The serialization constructor
 * restores only the base state, so LogginMessage is null after deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    /// <summary>
    /// This exception will be displayed with localized validation message.
    /// </summary>
    public class LocalizedArgumentException : ArgumentException, ILocalizedDiagnosticsException
    {
        private readonly string _logginMessage;

        public LocalizedArgumentException()
        {
        }

        public LocalizedArgumentException(string exceptionMessage)
            : base(exceptionMessage)
        {
        }

        /// <summary>
        /// Chains to the single-message constructor and then stores the logging text, so the
        /// message shown to users and the one written to logs can differ.
        /// </summary>
        public LocalizedArgumentException(string exceptionMessage, string logginExceptionMessage)
            : this(exceptionMessage)
        {
            _logginMessage = logginExceptionMessage;
        }

        public LocalizedArgumentException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

        public LocalizedArgumentException(string exceptionMessage, string logginExceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
            _logginMessage = logginExceptionMessage;
        }

        public LocalizedArgumentException(SerializationInfo info, StreamingContext context)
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
