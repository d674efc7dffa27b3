/*
 * Exception type with the four standard constructors; [Serializable] and the protected
 * serialization constructor let an instance be serialized and restored.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class StoreScalabilityEngineException : Exception
    {
        public StoreScalabilityEngineException()
        {
        }

        public StoreScalabilityEngineException(string message)
            : base(message)
        {
        }

        public StoreScalabilityEngineException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected StoreScalabilityEngineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
