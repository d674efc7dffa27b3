/*
 * Reads the Orion database server name from the installation wizard's registry key under the
 * Wow6432Node path, using an injected registry provider.
 */
using ValteMex.Administration.Utils.Registry;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class OrionSqlServerProvider : IOrionSqlServerProvider
    {
        private const string InstallDataRegKeyFullPath = @"Software\Wow6432Node\ValteMex.Net\SWNetPerfMon\Wizard";
        private const string InstalledDatabaseHostName = "SQL Server Name";
        private readonly IRegistryProvider registryProvider;

        public OrionSqlServerProvider(IRegistryProvider registryProvider)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));
            this.registryProvider = registryProvider;
        }

        public string GetOrionSqlServerAddress()
        {
            // The boolean result of TryGetValueAsString is discarded; the caller receives whatever
            // the provider leaves in the out variable.
            registryProvider.TryGetValueAsString(InstallDataRegKeyFullPath, InstalledDatabaseHostName, out var _serverName);
            return _serverName;
        }
    }
}
