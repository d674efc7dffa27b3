/*
 * Signals a failure while adding interfaces. It offers constructors for no message, a message, and
 * a message with an inner exception. It also has the protected SerializationInfo constructor,
 * which binary serialization needs to rebuild the exception alongside [Serializable].
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    [Serializable]
    public class InterfaceAddingException : Exception
    {
        #region Constructors

        public InterfaceAddingException()
        {
        }

        public InterfaceAddingException(string message)
            : base(message)
        {
        }

        public InterfaceAddingException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected InterfaceAddingException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
