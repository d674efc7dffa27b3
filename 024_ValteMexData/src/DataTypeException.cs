/*
 * Exception for failures in data type handling. Unlike the SwisException family, it derives
 * directly from Exception and carries no error code or user message. The parameterless constructor
 * supplies a generic message.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Data
{
    /// <summary>
    /// The exception thrown when a data type component fails.
    /// </summary>
    [Serializable]
    public class DataTypeException : Exception
    {
        public DataTypeException()
            : base("A problem occured while dealing with data types.")
        { }

        public DataTypeException(string message)
            : base(message)
        { }
    
        public DataTypeException(string message, Exception innerException)
            : base (message, innerException)
        { }

        protected DataTypeException (SerializationInfo info, StreamingContext context) : base (info, context)
        {
        }
    }
}
