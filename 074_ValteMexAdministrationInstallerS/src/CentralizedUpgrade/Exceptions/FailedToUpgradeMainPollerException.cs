/*
 * Exception for a main poller that stopped in its Configuration stage with Failed progress;
 * StartUpgrade throws it, and Message always returns the same fixed text.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade.Exceptions
{
    [Serializable]
    public class FailedToUpgradeMainPollerException : Exception
    {
        public override string Message => "Failed to upgrade Main Poller. Exiting.";

        public FailedToUpgradeMainPollerException()
        {
        }

        /// <summary>
        /// Deserialization constructor for the Serializable pattern; the restored exception still
        /// reports the fixed Message.
        /// </summary>
        protected FailedToUpgradeMainPollerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
