/*
 * Maps a server role to an install configuration value: main poller to Full, additional website to
 * WebOnly, additional poller to AdditionalPoller.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;

    using ValteMex.Administration.Contract.ObjectModel;
    using ValteMex.Orion.Core.Common;

    public class RegistryInstallationTypeConverter : IRegistryInstallationTypeConverter
    {
        public OrionInstallConfiguration GetRegistryInstallType(OrionServerType serverType)
        {
            switch (serverType)
            {
                case OrionServerType.MainPoller:
                    return OrionInstallConfiguration.Full;
                case OrionServerType.AdditionalWebsite:
                    return OrionInstallConfiguration.WebOnly;
                case OrionServerType.AdditionalPoller:
                    return OrionInstallConfiguration.AdditionalPoller;
                default:
                    // Any other value, including an undefined number cast to the enum, throws
                    // instead of falling back to a default.
                    throw new ArgumentOutOfRangeException(nameof(serverType), serverType, null);
            }
        }
    }
}
