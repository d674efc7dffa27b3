/*
 * Exception type with no fields of its own, providing the standard empty, message, inner-exception
 * and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.Exceptions
{
    [Serializable]
    public class UnsupportedOrionServerTypeException : Exception
    {
        public UnsupportedOrionServerTypeException( ) {}

        public UnsupportedOrionServerTypeException(string message): base(message){}

        public UnsupportedOrionServerTypeException(string message, Exception inner): base(message, inner){}
        
        protected UnsupportedOrionServerTypeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {}
    }
}
