/*
 * Exception type for a rejected connection string, with the standard constructor set: none,
 * message, message plus inner exception, and the protected serialization constructor that
 * [Serializable] exceptions need; it adds no data of its own.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.DataProviders.Exceptions
{
    [Serializable]
    public class InvalidConnectionStringException : Exception
    {
        public InvalidConnectionStringException()
        {
        }

        public InvalidConnectionStringException(string message)
            : base(message)
        {
        }

        public InvalidConnectionStringException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected InvalidConnectionStringException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
