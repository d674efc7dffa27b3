/*
 * Exception type with the standard constructors: none, a message, a message with an inner
 * exception, and the protected serialization constructor that [Serializable] needs to rebuild the
 * exception from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.SystemInfoCollector.Exceptions
{
    [Serializable]
    public class CurrentSetupNotCollectedException : Exception
    {
        public CurrentSetupNotCollectedException()
        {
        }

        public CurrentSetupNotCollectedException(string message) : base(message)
        {
        }

        public CurrentSetupNotCollectedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected CurrentSetupNotCollectedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
