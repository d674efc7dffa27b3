/*
 * Exception for an upgrade session with nothing to upgrade; Message always returns the same fixed
 * text, including the exiting wording.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade.Exceptions
{
    [Serializable]
    public class NothingToUpgradeException : Exception
    {
        public override string Message => "Nothing to upgrade in that session. Exiting.";

        public NothingToUpgradeException()
        {
        }

        /// <summary>
        /// Deserialization constructor for the Serializable pattern; no extra state is restored
        /// beyond the base exception.
        /// </summary>
        protected NothingToUpgradeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
