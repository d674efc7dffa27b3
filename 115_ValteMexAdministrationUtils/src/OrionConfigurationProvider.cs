/*
 * Reads the core product's install directory and build number as strings from the local-machine
 * hive under the core registry path. It passes the registry provider's success flag and out value
 * straight back to the caller.
 */
using Microsoft.Win32;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.Utils
{
    public class OrionConfigurationProvider : IOrionConfigurationProvider
    {
        public OrionConfigurationProvider(IRegistryProvider registryProvider)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));
            this.registryProvider = registryProvider;
        }

        public bool TryGetInstallPath(out string installPath)
        {
            return registryProvider.TryGetValueAsString(RegistryKeys.CoreReg64Path, "InstallPath", out installPath, true,
                RegistryHive.LocalMachine, RegistryView.Default);
        }

        public bool TryGetCoreFullVersion(out string version)
        {
            // The registry value named BuildNumber is what this exposes as the core full version.
            return registryProvider.TryGetValueAsString(RegistryKeys.CoreReg64Path, "BuildNumber", out version, true,
                RegistryHive.LocalMachine, RegistryView.Default);
        }

        private readonly IRegistryProvider registryProvider;
    }
}
