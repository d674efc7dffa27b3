/*
 * An exception that carries only a message. It is Serializable and has the protected
 * SerializationInfo constructor, so it can be rebuilt when deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.DiagnosticsService
{
    [Serializable]
    public class DiagnosticsServiceException : Exception
    {
        public DiagnosticsServiceException(string message)
            : base(message)
        {
        }

        protected DiagnosticsServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
