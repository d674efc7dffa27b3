/*
 * Alerting exception built on LocalizedExceptionBase; each constructor passes straight to the
 * base, including overloads taking a Func<string> that supplies the message. The protected
 * constructor rebuilds the exception from SerializationInfo, which a [Serializable] exception
 * needs for deserialization.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Internationalization.Exceptions;

namespace ValteMex.Orion.Core.Models.Alerting
{
    [Serializable]
    public class AlertingException : LocalizedExceptionBase
    {
        public AlertingException() {}

        public AlertingException(string message) : base(message) {}

        public AlertingException(string message, Exception inner) : base(message, inner) {}

        public AlertingException(Func<string> messageFn)
            : base(messageFn)
        {
        }

        public AlertingException(Func<string> messageFn, Exception ex)
            : base(messageFn, ex)
        {
        }

        protected AlertingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
