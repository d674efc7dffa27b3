/*
 * Builds the install chain item used to uninstall the agent. GetAgentUninstallItem first tries the
 * product code and version read from the agent MSI under the current install path. If that file is
 * missing or unreadable, it falls back to the product code stored in the registry, and the version
 * defaults to 0.0. If neither source gives a product code, the result is null. Errors while
 * reading the MSI are logged as warnings and handled the same way as a missing file.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Registry;
using ValteMex.ReleaseManagement.Model;
using System;
using System.IO;
using SystemInterface.IO;

namespace ValteMex.Administration.InstallExecutor
{
    public class AgentUninstallItemProvider : IAgentUninstallItemProvider
    {
        private readonly ILogger log;

        private readonly IMsiInfoReader msiInfoReader;
        private readonly IRegistryProvider registryProvider;
        private readonly ICurrentOrionConfiguration currentOrionConfiguration;
        private readonly IFile file;

        private readonly string agentMsiFileName = "ValteMex-Agent.msi";
        private readonly string agentMsiFolderPath = @"AgentManagement\Installers\";

        public AgentUninstallItemProvider(IMsiInfoReader msiInfoReader, IRegistryProvider registryProvider, ICurrentOrionConfiguration currentOrionConfiguration, IFile file, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(msiInfoReader, nameof(msiInfoReader));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(currentOrionConfiguration, nameof(currentOrionConfiguration));
            Require.NotNull(file, nameof(file));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.msiInfoReader = msiInfoReader;
            this.registryProvider = registryProvider;
            this.currentOrionConfiguration = currentOrionConfiguration;
            this.file = file;
            this.log = loggerFactory(GetType());
        }

        public InstallChainItem GetAgentUninstallItem()
        {
            var agentMsiInfo = GetAgentMsiInfo();
            if(agentMsiInfo != null)
            {
                log.Debug("Agent ProductCode is : " + agentMsiInfo.ProductCode);
                return InitializeAgentInstallChainItem(agentMsiInfo.ProductCode, agentMsiInfo.ProductVersion);
            }
            // This is reached when the MSI yields no info, so no version is known;
            // InitializeAgentInstallChainItem then substitutes 0.0.
            return InitializeAgentInstallChainItem(GetAgentProductCodeFromRegistry(), null);
        }

        private string GetAgentProductCodeFromRegistry()
        {
            log.Debug("Getting agent ProductCode from registry");
            // Only the out value is used, and it is returned as is; a null or empty value makes
            // the caller return a null chain item.
            registryProvider.TryGetValueAsString(RegistryKeys.AgentReg64Path, "ProductCode", out string agentProductCodeFromRegistry);
            log.DebugFormat("Agent ProductCode is : {0}", !string.IsNullOrEmpty(agentProductCodeFromRegistry) ? agentProductCodeFromRegistry : "not found");
            return agentProductCodeFromRegistry;
        }

        private MsiDatabaseInfo GetAgentMsiInfo()
        {
            log.Debug("Getting agent ProductCode from msi file");
            // Install path, then the relative folder, then the file name, e.g. "C:\App" gives
            // "C:\App\AgentManagement\Installers\ValteMex-Agent.msi".
            string agentMsiPath = Path.Combine(currentOrionConfiguration.InstallPath, agentMsiFolderPath, agentMsiFileName);
            // A missing file is an expected case: it is logged at debug level and returns null
            // without trying to read the file.
            if(!file.Exists(agentMsiPath))
            {
                log.Debug("Unable to get ProductCode for Agent. File " + agentMsiPath + " not found");
                return null;
            }

            // Any exception from the reader is caught here, so the registry fallback in the caller
            // still runs.
            try
            {
                return msiInfoReader.GetMsiInfo(agentMsiPath);
            }
            catch(Exception ex)
            {
                log.Warn("Unable to load ProductCode for Agent from msi file " + agentMsiPath, ex);
            }
            return null;
        }

        private InstallChainItem InitializeAgentInstallChainItem(string productCode, Version version)
        {
            // With no product code from either source there is nothing to uninstall, so callers of
            // GetAgentUninstallItem must handle null.
            if(string.IsNullOrEmpty(productCode))
            {
                return null;
            }
            // Braces are stripped from the product code, so "{ABC-123}" becomes "ABC-123", and a
            // null version becomes 0.0.
            return new InstallChainItem
            {
                InstallerProductCode = productCode.Trim('{', '}'),
                InstallerUpgradeCode = "8B597B3C-32E3-4F6C-B711-8A6844FD5A14",
                ProductId = "Valtemex Agent",
                InstallerName = "ValteMex-Agent.msi",
                InstallerRepository = new Uri($"http://localhost//{agentMsiFileName}"),
                ProductVersion = version ?? new Version(0, 0),
                ResourceType = ResourceType.Exe,
            };
        }
    }
}
