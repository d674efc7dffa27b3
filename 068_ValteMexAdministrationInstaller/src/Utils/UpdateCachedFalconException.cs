/*
 * Exception type with the four standard constructors; [Serializable] and the protected
 * serialization constructor let an instance be serialized and restored.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class UpdateCachedFalconException : Exception
    {
        public UpdateCachedFalconException()
        {
        }

        public UpdateCachedFalconException(string message)
            : base(message)
        {
        }

        public UpdateCachedFalconException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected UpdateCachedFalconException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
