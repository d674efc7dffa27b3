/*
 * Declares a mapping from a server type to the installation configuration used for the registry.
 */
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Administration.Installer.Utils
{
    public interface IRegistryInstallationTypeConverter
    {
        OrionInstallConfiguration GetRegistryInstallType(OrionServerType serverType);
    }
}
