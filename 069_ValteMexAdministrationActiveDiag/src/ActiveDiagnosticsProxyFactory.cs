/*
 * Builds ActiveDiagnosticsProxy instances for an execution scenario, choosing the contract type
 * for the scenario and the folder the contract loads from. CreateProxyForScenario refuses to run
 * during an installation, resolves the folder once, then makes up to CreateProxyRetries attempts.
 * Each attempt sets the thread culture and constructs a proxy, whose constructor immediately calls
 * back into CreateContractForScenario. The folder is the Orion install path when the configuration
 * provides one, and otherwise a fixed folder under Program Files. A legacy platform blocks
 * creation, and _legacyOrionPlatformInstalled caches that check between calls.
 */
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using ValteMex.Administration.ActiveDiagnosticsService.Wrappers;
using ValteMex.Administration.Common.Utils;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract;
using System;
using System.Diagnostics.CodeAnalysis;
using SystemInterface.IO;
using SystemInterface.Microsoft.Win32;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    public sealed class ActiveDiagnosticsProxyFactory : IActiveDiagnosticsProxyFactory
    {
        /// <summary>
        /// Total number of attempts, counting the first one, not extra retries after it.
        /// </summary>
        private const int CreateProxyRetries = 5;

        private readonly ILogger _logger;
        private readonly IActiveDiagnosticsServiceDataAccess _dataAccess;
        private readonly IOrionConfigurationProvider _orionConfigurationProvider;
        private readonly IRegistry _registry;
        private readonly IDirectory _directory;
        private readonly IPath _path;
        private readonly ILegacyModulesDetector _legacyModulesDetector;
        /// <summary>
        /// Set in the constructor and rechecked only while it is true, so once the legacy platform
        /// is found absent it is never checked again by this factory.
        /// </summary>
        private bool _legacyOrionPlatformInstalled;

        public ActiveDiagnosticsProxyFactory(Func<Type, ILogger> loggerFactory, IActiveDiagnosticsServiceDataAccess dataAccess, IOrionConfigurationProvider orionConfigurationProvider, IRegistry registry, IDirectory directory, IPath path, ILegacyModulesDetector legacyModulesDetector)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(dataAccess, nameof(dataAccess));
            Require.NotNull(orionConfigurationProvider, nameof(orionConfigurationProvider));
            Require.NotNull(registry, nameof(registry));
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(path, nameof(path));
            Require.NotNull(legacyModulesDetector, nameof(legacyModulesDetector));

            _logger = loggerFactory.Invoke(GetType());
            _dataAccess = dataAccess;
            _orionConfigurationProvider = orionConfigurationProvider;
            _registry = registry;
            _directory = directory;
            _path = path;
            _legacyModulesDetector = legacyModulesDetector;
            _legacyOrionPlatformInstalled = _legacyModulesDetector.IsLegacyOrionPlatformInstalled(out _);
        }

        public ActiveDiagnosticsProxy CreateProxyForScenario(ExecutionScenario executionScenario)
        {
            Exception exception = null;
            // This check and the path resolution below run once, before the loop, so their
            // exceptions reach the caller without any retries.
            if (InstallationProgressChecker.IsInstallationRunning())
            {
                throw new InvalidOperationException("Cannot create ActiveDiagnosticsProxy during the installation.");
            }

            string activeDiagnosticsPath = GetActiveDiagnosticsPath();
            for (int i = 0; i < CreateProxyRetries; i++)
            {
                // The contract is created inside the proxy constructor, so any failure there,
                // including an unsupported scenario, counts as a failed attempt. Only the
                // exception from the last attempt is kept.
                if (TryCreateProxy(() => new ActiveDiagnosticsProxy(_logger, _dataAccess, () => CreateContractForScenario(executionScenario, activeDiagnosticsPath)), out var proxy, out exception))
                {
                    return proxy;
                }
            }

            string scenarioName = Enum.GetName(typeof(ExecutionScenario), executionScenario);

            // After five failed attempts, for example five NotSupportedException throws for an
            // unknown scenario, the last exception becomes the inner exception here.
            throw new InvalidOperationException($"Could not create ActiveDiagnosticsProxy for scenario {scenarioName}.", exception);
        }


        [SuppressMessage("Part of the base solution.", "S2139:Either log this exception and handle it, or rethrow it with some contextual information.", Justification = "Part of the base solution.")]
        private bool TryCreateProxy(Func<ActiveDiagnosticsProxy> proxyFactory, out ActiveDiagnosticsProxy proxy, out Exception exception)
        {
            try
            {
                // Runs before every attempt, so the contract is loaded under the culture of the
                // installed products' locale.
                LocaleConfigurator.SetCultureBaseOnInstalledProductsLocale(_registry);

                proxy = proxyFactory();
                exception = null;
                _logger.Info("TryCreateProxy: ActiveDiagnosticsProxy created.");
                return true;
            }
            catch (Exception ex)
            {
                proxy = null;
                exception = ex;
                _logger.Error("TryCreateProxy exception: ", ex);
                return false;
            }
        }

        private IContractWrapper CreateContractForScenario(ExecutionScenario executionScenario, string activeDiagnosticsPath)
        {
            ContractFactory contractFactory = new ContractFactory();
            LogWrapper logWrapper = new LogWrapper(_logger, "ADS: ");

            _logger.Debug($"Creating ActiveDiagnosticsContract for scenario: {executionScenario}");

            ActiveDiagnosticsContract activeDiagnosticsContract;

            // Only the health page and topology diagnostics page scenarios have a contract; any
            // other value throws.
            switch (executionScenario)
            {
                case ExecutionScenario.OrionHealthPage:
                    activeDiagnosticsContract = contractFactory.CreateForOrionHealthPage(activeDiagnosticsPath, logWrapper);
                    break;
                case ExecutionScenario.TopologyDiagnosticsPage:
                    activeDiagnosticsContract = contractFactory.CreateForOrionTopologyDiagnosticsPage(activeDiagnosticsPath, logWrapper);
                    break;
                default:
                    string scenarioName = Enum.GetName(typeof(ExecutionScenario), executionScenario);
                    throw new NotSupportedException("CreateContractForScenario: Execution scenario " + scenarioName + " is not supported.");
            }

            // The concrete contract is wrapped so that the proxy works against IContractWrapper.
            return new ContractWrapper(activeDiagnosticsContract);
        }

        private string GetActiveDiagnosticsPath()
        {
            // The fallback path is resolved and logged even when the install path is the one used.
            string swaPath = GetSwaPath();
            string activeDiagnosticsPath;
            if (_orionConfigurationProvider.TryGetInstallPath(out var orionInstallPath))
            {
                activeDiagnosticsPath = ResolveActiveDiagnosticsPath(orionInstallPath);
            }
            else
            {
                activeDiagnosticsPath = swaPath;
            }

            _logger.Debug("Resolved ActiveDiagnostics path : " + activeDiagnosticsPath);
            return activeDiagnosticsPath;
        }

        private string ResolveActiveDiagnosticsPath(string path)
        {
            // While the cached value is true it is checked again on each call, so a legacy
            // platform removed after construction is noticed.
            if (_legacyOrionPlatformInstalled)
            {
                _legacyOrionPlatformInstalled = _legacyModulesDetector.IsLegacyOrionPlatformInstalled(out _);
            }

            // An ActiveDiagnostics subfolder under the install path is treated the same as a
            // detected legacy platform.
            if (_legacyOrionPlatformInstalled || _directory.Exists(_path.Combine(path, "ActiveDiagnostics")))
            {
                throw new InvalidOperationException("Cannot create ActiveDiagnosticsProxy because legacy platform is installed.");
            }

            return path;
        }

        private string GetSwaPath()
        {
            // ProgramW6432 names the 64-bit Program Files folder. When it is unset or empty, the
            // fixed drive path is used instead; for example, a value of D:\Apps yields D:\Apps
            // followed by the fixed Common Files subfolder.
            string programW6432 = Environment.GetEnvironmentVariable("ProgramW6432");
            string res = _path.Combine(!string.IsNullOrEmpty(programW6432) ? programW6432 : "C:\\Program Files", "Common Files\\ValteMex\\AdministrationService");

            _logger.Debug("Resolved SWA path : " + res);

            return res;
        }
    }
}
