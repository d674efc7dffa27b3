/*
 * Exception type derived from ReportingException whose constructors only forward their arguments
 * to the base, including overloads that take the message as a Func<string> instead of a ready
 * string.
 */
namespace ValteMex.Orion.Core.Reporting.Exceptions
{
    using System;
    using System.Runtime.Serialization;

	[Serializable]
    public class ExecutionFailedException : ReportingException
    {
        public ExecutionFailedException()
        {
        }

        public ExecutionFailedException(string message) : base(message)
        {
        }

        public ExecutionFailedException(string message, Exception inner) : base(message, inner)
        {
        }

        public ExecutionFailedException(Func<string> messageFn) : base(messageFn)
        {
        }

        public ExecutionFailedException(Func<string> messageFn, Exception ex) : base(messageFn, ex)
        {
        }

        /// <summary>
        /// The [Serializable] attribute needs this constructor so the runtime can rebuild the
        /// exception from SerializationInfo during deserialization.
        /// </summary>
        protected ExecutionFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
