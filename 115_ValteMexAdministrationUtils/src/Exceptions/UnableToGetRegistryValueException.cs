/*
 * Defines a serializable exception type derived directly from Exception, with the usual
 * constructors. Catch blocks for it will not catch unrelated exceptions.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Utils.Exceptions
{
    [Serializable]
    public class UnableToGetRegistryValueException : Exception
    {
        public UnableToGetRegistryValueException()
        {
        }

        public UnableToGetRegistryValueException(string message)
            : base(message)
        {
        }

        public UnableToGetRegistryValueException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// This constructor lets instances be rebuilt when they are deserialized.
        /// </summary>
        protected UnableToGetRegistryValueException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
