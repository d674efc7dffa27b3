/*
 * Exception for bad arguments in the SwisException family, so it carries a numeric ErrorCode and a
 * UserMessage alongside the technical message. Constructors without a code use
 * ErrorCode.InvalidArguments, and those without a user message pass the technical message as the
 * user message. The overloads taking an ErrorCode or an int let the same type carry a different
 * code.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Data
{
    [Serializable]
    public class InvalidArgumentException : SwisException
    {
        /// <summary>
        /// Both message slots get the same text, so what a user sees equals the technical message.
        /// </summary>
        public InvalidArgumentException (string message)
            : base(message, message, ValteMex.Data.ErrorCode.InvalidArguments)
        {}

        public InvalidArgumentException (string message, Exception inner)
            : base(message, message, ValteMex.Data.ErrorCode.InvalidArguments, inner)
        {}

        public InvalidArgumentException (string message, ErrorCode errorCode)
            : base(message, message, (int)errorCode)
        {}

        public InvalidArgumentException (string message, ErrorCode errorCode, Exception inner)
            : base(message, message, (int)errorCode, inner)
        {}

        public InvalidArgumentException (string message, string userMessage, ErrorCode errorCode)
            : base(message, userMessage, (int)errorCode)
        {}

        public InvalidArgumentException (string message, string userMessage, ErrorCode errorCode, Exception inner)
            : base(message, userMessage, (int)errorCode, inner)
        {}

        public InvalidArgumentException(string message, int errorCode)
            : base(message, message, errorCode)
        {}
                                        
        /// <summary>
        /// The int code is kept as given, so values outside the ErrorCode enum are accepted
        /// unchanged.
        /// </summary>
        public InvalidArgumentException(string message, int errorCode, Exception inner)
            : base(message, errorCode, inner)
        {}

        public InvalidArgumentException(string message, string userMessage, int errorCode)
            : base(message, userMessage, errorCode)
        { }

        public InvalidArgumentException(string message, string userMessage, int errorCode, Exception inner)
            : base(message, userMessage, errorCode, inner)
        { }

        /// <summary>
        /// Goes through SwisException(string, ErrorCode), which reuses "Invalid argument" as
        /// UserMessage.
        /// </summary>
        public InvalidArgumentException()
            : base("Invalid argument", ValteMex.Data.ErrorCode.InvalidArguments)
        {}

        protected InvalidArgumentException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
