/*
 * Exception type offering the usual constructor set, including the protected SerializationInfo
 * constructor that lets this [Serializable] exception be deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.SystemInfoCollector.Exceptions
{
    [Serializable]
    public class OrionDbDataException : Exception
    {
        public OrionDbDataException()
        {
        }

        public OrionDbDataException(string message) : base(message)
        {
        }

        public OrionDbDataException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected OrionDbDataException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
