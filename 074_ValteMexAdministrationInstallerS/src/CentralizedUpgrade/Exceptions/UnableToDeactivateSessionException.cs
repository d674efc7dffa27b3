/*
 * Exception for an installation session that could not be deactivated; Message is fixed text,
 * since the constructor takes no message.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade.Exceptions
{
    [Serializable]
    public class UnableToDeactivateSessionException : Exception
    {
        public override string Message => "Unable to deactivate installation session.";

        public UnableToDeactivateSessionException()
        {
        }

        /// <summary>
        /// Deserialization constructor for the Serializable pattern; only base exception state is
        /// restored.
        /// </summary>
        protected UnableToDeactivateSessionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
