/*
 * Exposes a WCF endpoint that launches the installer executable in silent mode. Both public entry
 * points gather the features to install from the installation session and the main poller's
 * targets, then hand them, optionally with products, to StartInstallerProcess. That method
 * disposes proxies and writes a silent configuration file through a builder. It then asks
 * providers for the installer path and for arguments built around that file, and starts the
 * injected process. Failures are logged and rethrown to the WCF caller.
 */
using ValteMex.Administration.ActiveDiagnosticsService;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.CentralizedUpgrade;
using ValteMex.Administration.CentralizedUpgrade.WebApi;
using ValteMex.Administration.Installer;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using SystemInterface.Diagnostics;

namespace ValteMex.Administration.AdminService.WCF
{
    /// <summary>
    /// One instance serves every call, and calls may run concurrently on it. Its only state is the
    /// readonly dependencies assigned in the constructor. IncludeExceptionDetailInFaults lets the
    /// exceptions rethrown below reach the client with their details.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true,
        AutomaticSessionShutdown = true, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class InstallationRunnerService : IInstallationRunnerService
    {
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IFalconPathProvider falconPathProvider;
        private readonly IFalconArgumentsProvider falconArgumentsProvider;
        private readonly IDatabaseCredentialsStore databaseCredentialsStore;
        private readonly IProcess process;
        private readonly IInstallationSessionValuesProvider installationSessionValuesProvider;
        private readonly IInstallationSession installationSession;
        private readonly ILogger logger;
        private readonly IFalconSilentConfigurationBuilderFactory falconSilentConfigurationBuilderFactory;
        private readonly IProxyProvider proxyProvider;

        public InstallationRunnerService(IFalconSilentConfigurationBuilderFactory falconSilentConfigurationBuilderFactory,
            IInstallerPathsProvider installerPathsProvider, IFalconPathProvider falconPathProvider,
            IFalconArgumentsProvider falconArgumentsProvider,
            IDatabaseCredentialsStore databaseCredentialsStore, IProcess process,
            IInstallationSessionValuesProvider installationSessionValuesProvider,
            IInstallationSession installationSession, IProxyProvider proxyProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(falconSilentConfigurationBuilderFactory, nameof(falconSilentConfigurationBuilderFactory));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(falconPathProvider, nameof(falconPathProvider));
            Require.NotNull(falconArgumentsProvider, nameof(falconArgumentsProvider));
            Require.NotNull(databaseCredentialsStore, nameof(databaseCredentialsStore));
            Require.NotNull(process, nameof(process));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(proxyProvider, nameof(proxyProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.falconSilentConfigurationBuilderFactory = falconSilentConfigurationBuilderFactory;
            this.installerPathsProvider = installerPathsProvider;
            this.falconPathProvider = falconPathProvider;
            this.process = process;
            this.installationSessionValuesProvider = installationSessionValuesProvider;
            this.installationSession = installationSession;
            this.falconArgumentsProvider = falconArgumentsProvider;
            this.databaseCredentialsStore = databaseCredentialsStore;
            this.proxyProvider = proxyProvider;

            // The logger is created for the runtime type of this instance.
            this.logger = loggerFactory(GetType());
        }

        public void Start()
        {
            try
            {
                // Features are resolved before anything is logged, so a failure here reaches the
                // catch block without the start message having been written.
                var features = this.GetFeatures();
                logger.Info("InstallationRunnerService.Start was called");
                StartInstallerProcess(features: features);
            }
            catch (Exception ex)
            {
                logger.Error("Failed to start installer.", ex);
                // A bare throw rethrows with the original stack trace after the error has been
                // logged.
                throw;
            }
        }

        public void StartWithProductsToInstall(IEnumerable<ProductModel> products)
        {
            try
            {
                var features = this.GetFeatures();
                logger.Info("InstallationRunnerService.StartWithProductsToInstall was called.");
                // A null products argument stays null here and becomes an empty array in
                // StartInstallerProcess. ToArray takes a snapshot, so the caller's sequence is
                // enumerated once and all later steps work on the same array.
                StartInstallerProcess(products?.ToArray(), features);
            }
            catch (Exception ex)
            {
                logger.Error("Failed to start installer.", ex);
                throw;
            }
        }

        private string[] GetFeatures()
        {
            var mainPollerTargetFeatures = installationSessionValuesProvider.GetMainPollerTargetFeatures().ToArrayIfNeeded();
            // Union drops duplicates and keeps first-seen order, with session features first:
            // session {A, B} and poller targets {B, C} give {A, B, C}.
            return installationSession.FeaturesToInstall.ToArrayIfNeeded().Union(mainPollerTargetFeatures).ToArray();
        }

        private void StartInstallerProcess(ProductModel[] products = null, string[] features = null)
        {
            // Proxies are disposed before any configuration is written, so this happens even if
            // building the file or starting the process fails afterwards.
            proxyProvider.DisposeProxies();
            // Nulls become empty arrays so CreateConfigurationFile can test Length without null
            // checks. The file must be written first because the installer arguments are derived
            // from its path.
            string falconSilentConfigFile = CreateConfigurationFile(products ?? Array.Empty<ProductModel>(),
                features ?? Array.Empty<string>());
            string falconInstaller = falconPathProvider.GetFalconInstallerFilePath();
            string falconInstallerArguments = falconArgumentsProvider.GetFalconInstallerArguments(falconSilentConfigFile);
            logger.Info($"Starting installer {falconInstaller} with arguments {falconInstallerArguments}");

            // With UseShellExecute false, the installer file is started directly rather than
            // through the shell. The start info is assigned to the wrapped process instance before
            // Start is called on the wrapper.
            var startInfo = new ProcessStartInfo(falconInstaller, falconInstallerArguments) { UseShellExecute = false };
            process.ProcessInstance.StartInfo = startInfo;

            process.Start();
        }

        private string CreateConfigurationFile(ProductModel[] products, string[] features)
        {
            // The file name is a constant, so every call builds the same path under the installers
            // location.
            string falconSilentConfigFile = Path.Combine(installerPathsProvider.InstallersLocation, Constants.FalconSilentConfigName);
            var falconSilentConfigurationBuilder =
                falconSilentConfigurationBuilderFactory.Create();

            // This setting is added on every call, whether or not products or features are given.
            falconSilentConfigurationBuilder.AddSkipConfigurationWizardRun(true);

            if (products.Length != 0)
            {
                logger.Info($"Products to install/upgrade by installer: {products.ToIdVersionString()}");
                // Only products of type OrionPackage reach the builder, although the log line
                // above lists all of them. For example, of two products where one is an
                // OrionPackage, only that one is added.
                falconSilentConfigurationBuilder.AddProducts(products
                    .Where(p => p.Type == ReleaseManagement.Model.PackageType.OrionPackage)
                    .ToArray()
                );
            }

            if (features.Length != 0)
            {
                logger.Info($"Features to install/upgrade by installer: {string.Join(",", features)}");
                falconSilentConfigurationBuilder.AddFeaturesToInstall(features);
            }

            // Database reconfiguration is requested on every run, while credentials below are
            // added only for roles that are not scalability engines.
            falconSilentConfigurationBuilder.AddDatabaseReconfiguration();

            if (!installationSession.InstallationRole.IsScalabilityEngine)
            {
                var databaseCredentials = databaseCredentialsStore.GetCredentials();

                // Credentials and evaluation-mode settings are written only when credentials exist
                // and both login and password are non-empty; otherwise the file carries neither.
                // The eval-mode step receives the whole products array, not the OrionPackage
                // subset.
                if (databaseCredentials != null && !databaseCredentials.Login.IsNullOrEmpty() 
                    && !databaseCredentials.Password.IsNullOrEmpty())
                {
                    falconSilentConfigurationBuilder.AddDatabaseCredentials(databaseCredentials);

                    falconSilentConfigurationBuilder.AddProductsEvalModeConfiguration(products, features);
                }
            }

            // The configuration is saved before the path is returned, so the file is on disk when
            // the installer arguments are built from it.
            falconSilentConfigurationBuilder.Save(falconSilentConfigFile);

            return falconSilentConfigFile;
        }
    }
}
