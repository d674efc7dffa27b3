/*
 * An ApplicationException that can carry, beside its main message, a second message exposed as
 * LogginMessage through the ILocalizedDiagnosticsException interface.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public class LocalizedApplicationException : ApplicationException, ILocalizedDiagnosticsException
    {
        private readonly string _logginMessage;

        public LocalizedApplicationException()
        {
        }

        public LocalizedApplicationException(string exceptionMessage) : base(exceptionMessage)
        {
        }

        /// <summary>
        /// Only this constructor sets the second message; every other constructor leaves
        /// LogginMessage null unless a subclass overrides it.
        /// </summary>
        public LocalizedApplicationException(string exceptionMessage, string logginExceptionMessage)
            : this(exceptionMessage)
        {
            _logginMessage = logginExceptionMessage;
        }

        public LocalizedApplicationException(string exceptionMessage, Exception innerException) : base(exceptionMessage, innerException)
        {
        }

        public LocalizedApplicationException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public virtual string LogginMessage => _logginMessage;
    }
}
