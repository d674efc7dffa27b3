/*
 * Defines the exception that SwaMsiInstaller throws when msiexec times out or exits with a
 * non-zero code. It adds nothing to Exception beyond the standard constructors, including the
 * serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Updater.Exceptions
{
    [Serializable]
    public class InstallException : Exception
    {
        public InstallException()
        {
        }

        public InstallException(string message) : base(message)
        {
        }

        public InstallException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public InstallException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
