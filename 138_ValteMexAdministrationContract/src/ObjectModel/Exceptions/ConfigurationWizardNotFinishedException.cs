/*
 * Signals that the main polling engine's Configuration wizard was not completed, with fixed
 * English texts passed to the base: the first as message, the second as description, and an empty
 * resolution and link.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.ObjectModel.Exceptions
{
    [Serializable]
    public class ConfigurationWizardNotFinishedException : BaseInstallerException
    {
        public ConfigurationWizardNotFinishedException() : base(
            "The Configuration wizard on the main polling engine was not completed.",
            "Complete the Configuration wizard on the main polling engine and re-run the installer on this server.",
            string.Empty,
            string.Empty)
        {
        }

        protected ConfigurationWizardNotFinishedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
