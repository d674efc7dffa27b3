/*
 * Exception type with no data of its own, offering the usual message, inner-exception and
 * serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.Exceptions
{
    [Serializable]
    public class IsNotPrimaryMainPollerOrionServerException : Exception
    {
        public IsNotPrimaryMainPollerOrionServerException( ) {}

        public IsNotPrimaryMainPollerOrionServerException(string message): base(message){}

        public IsNotPrimaryMainPollerOrionServerException(string message, Exception inner): base(message, inner){}
        
        protected IsNotPrimaryMainPollerOrionServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {}


    }
}
