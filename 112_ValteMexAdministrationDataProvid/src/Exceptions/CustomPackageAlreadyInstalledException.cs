/*
 * Exception for an installer that carries an older version of a product or component than the one
 * already installed; the message names it as [id:version] and points to a newer offline installer
 * or the online installer.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.DataProviders.Exceptions
{
    [Serializable]
    public class CustomPackageAlreadyInstalledException : Exception
    {
        public CustomPackageAlreadyInstalledException(string id, Version version)
            : base($"The specified product/component [{id}:{version}] version in this installer is older than what is currently installed on this system. " +
                   "Download the latest available offline installer or use the online installer.")
        {
        }

        protected CustomPackageAlreadyInstalledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
