/*
 * Defines the exception that query services raise when a caller lacks the rights for an operation.
 * It builds on SwisException, so it carries a numeric error code and a separate message meant for
 * users. Every constructor only forwards to a SwisException constructor. The message-only and
 * inner-exception overloads use ErrorCode.AccessDenied, and the overloads without a user message
 * reuse the technical message as the user message, either directly or through the SwisException
 * overloads they chain to.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Data
{
    /// <summary>
    /// AccesDeniedException thrown by query services when
    /// user have not sufficient priviledges.
    /// </summary>
    [Serializable]
    public class AccessDeniedException : SwisException
    {
        /// <summary>
        /// Chains through SwisException(string, ErrorCode), so the fixed text "Access denied" also
        /// becomes UserMessage.
        /// </summary>
        public AccessDeniedException ()
            : base("Access denied", ValteMex.Data.ErrorCode.AccessDenied)
        {}

        public AccessDeniedException (string message)
            : base(message, message, ValteMex.Data.ErrorCode.AccessDenied)
        {}

        public AccessDeniedException(string message, Exception inner)
            : base(message, ValteMex.Data.ErrorCode.AccessDenied, inner)
        {}

        /// <summary>
        /// The caller's code replaces AccessDenied, so the type alone does not fix ErrorCode; for
        /// example, passing ErrorCode.InvalidArguments yields an AccessDeniedException whose
        /// ErrorCode is that value.
        /// </summary>
        public AccessDeniedException (string message, ErrorCode errorCode)
            : base(message, message, (int)errorCode)
        {}

        public AccessDeniedException (string message, ErrorCode errorCode, Exception inner)
            : base(message, message, (int)errorCode, inner)
        {}

        public AccessDeniedException (string message, string userMessage, ErrorCode errorCode)
            : base(message, userMessage, (int)errorCode)
        {}

        public AccessDeniedException (string message, string userMessage, ErrorCode errorCode, Exception inner)
            : base(message, userMessage, (int)errorCode, inner)
        {}

        public AccessDeniedException(string message, int errorCode)
            : base(message, message, errorCode)
        {}
        
        public AccessDeniedException(string message, int errorCode, Exception inner)
            : base(message, errorCode, inner)
        {}

        public AccessDeniedException(string message, string userMessage, int errorCode)
            : base(message, userMessage, errorCode)
        {}

        public AccessDeniedException(string message, string userMessage, int errorCode, Exception inner)
            : base(message, userMessage, errorCode, inner)
        {}

        /// <summary>
        /// Deserialization constructor; the SwisException counterpart restores ErrorCode and
        /// UserMessage from the stored entries.
        /// </summary>
        protected AccessDeniedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
