/*
 * Base exception for the data layer that adds a numeric ErrorCode and a UserMessage, separate from
 * the technical Message, and exposes them through IErrorCodeException. Each overload that takes a
 * code funnels into one of the two (message, userMessage, int) constructors; ErrorCode enum values
 * are cast to int on the way. Apart from deserialization, those two are the only constructors that
 * set UserMessage. Both extra values are written to and read back from serialization data so they
 * survive a serialization round trip.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Data
{
    [Serializable]
    public class SwisException : Exception, IErrorCodeException
    {
        /// <summary>
        /// Without a message, ErrorCode falls back to Unknown and UserMessage stays null.
        /// </summary>
        public SwisException()
        {
            ErrorCode = (int)ValteMex.Data.ErrorCode.Unknown;
        }

        public SwisException(string message, ErrorCode errorCode)
            : this(message, message, (int)errorCode)
        {}

        public SwisException(string message, ErrorCode errorCode, Exception inner)
            : this(message, message, (int)errorCode, inner)
        {}

        public SwisException(string message, string userMessage, ErrorCode errorCode)
            : this(message, userMessage, (int)errorCode)
        {}

        public SwisException(string message, string userMessage, ErrorCode errorCode, Exception inner)
            : this(message, userMessage, (int)errorCode, inner)
        {}

        public SwisException(string message, int errorCode)
            : this(message, message, errorCode)
        {}

        public SwisException(string message, int errorCode, Exception inner)
            : this(message, message, errorCode, inner)
        {}

        /// <summary>
        /// Core constructor: the other overloads that take a code end here or in the
        /// inner-exception twin below.
        /// </summary>
        public SwisException(string message, string userMessage, int errorCode)
            : base(message)
        {
            UserMessage = userMessage;
            ErrorCode = errorCode;
        }

        public SwisException(string message, string userMessage, int errorCode, Exception inner)
            : base(message, inner)
        {
            UserMessage = userMessage;
            ErrorCode = errorCode;
        }

        public int ErrorCode
        {
            get;
            private set;
        }

        public string UserMessage
        {
            get;
            private set;
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
        protected SwisException (SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the same keys that GetObjectData writes; renaming a key on one side breaks the
            // round trip of data written by the other.
            ErrorCode = info.GetInt32 ("ErrorCode");
            UserMessage = info.GetString ("UserMessage");
        }
        /// <summary>
        /// The message-only and message-plus-inner constructors leave UserMessage null and set
        /// ErrorCode to Unknown.
        /// </summary>
        public SwisException(string message) : base(message)
        {
            ErrorCode = (int)ValteMex.Data.ErrorCode.Unknown;
        }

        public SwisException(string message, System.Exception innerException) : base(message, innerException)
        {
            ErrorCode = (int)ValteMex.Data.ErrorCode.Unknown;
        }

        public override void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Stores the extra fields, under the keys the serialization constructor expects,
            // before the base call adds the standard exception data.
            info.AddValue ("ErrorCode", ErrorCode);
            info.AddValue ("UserMessage", UserMessage);
            base.GetObjectData (info, context);
        }
    }
}
