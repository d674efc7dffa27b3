/*
 * Serializable exception type named for invalid installation session values. It offers the empty,
 * message, and message-with-inner constructors plus the protected serialization constructor.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class InstallationSessionValueException : Exception
    {
        public InstallationSessionValueException()
        {
        }

        public InstallationSessionValueException(string message)
            : base(message)
        {
        }

        public InstallationSessionValueException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected InstallationSessionValueException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
