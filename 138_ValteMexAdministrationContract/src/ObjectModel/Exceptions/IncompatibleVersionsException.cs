/*
 * Signals that this installer does not match the service on the primary server; it derives
 * straight from Exception, so it has no Translate step and carries only the one fixed message.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.ObjectModel.Exceptions
{
    [Serializable]
    public class IncompatibleVersionsException : Exception
    {
        public const string ErrorReason =
            "This version of the Installer is not compatible with the service installed on the Primary ValteMex Platform Server. To continue - download a compatible version of the Installer.";

        public IncompatibleVersionsException()
            : base(ErrorReason)
        {
            
        }

        protected IncompatibleVersionsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
