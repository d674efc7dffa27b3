/*
 * Exposes a WCF operation that starts the configuration wizard in silent, centralized-upgrade
 * mode, unless a registry flag says it has to be run by hand. The service runs as one instance
 * that handles concurrent calls, and its only state is the readonly dependencies set in the
 * constructor. StartConfiguration first asks ShouldBeStartedManually. When the flag is set, every
 * reporter from the reporter provider receives ActionRequired and nothing is run. Otherwise it
 * builds start options that point at the silent config file in the installers location and passes
 * them to the wizard runner, logging and rethrowing any failure.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.InstallExecutor.Executors.ConfigWizard;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Registry;
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;

namespace ValteMex.Administration.AdminService.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ConfigurationService : IConfigurationService
    {
        private readonly IConfigWizardRunner configWizardRunner;
        private readonly ILogger logger;
        private readonly IRegistryProvider registryProvider;
        private readonly IConfigurationReporterProvider configurationReporterProvider;
        private readonly IInstallerPathsProvider installerPathsProvider;

        /// <summary>
        /// All five dependencies are checked for null before any field is assigned. The logger
        /// comes from logFunc called with the runtime type, so a subclass gets a logger for its own
        /// type.
        /// </summary>
        public ConfigurationService(IConfigWizardRunner configWizardRunner, Func<Type, ILogger> logFunc, IRegistryProvider registryProvider, IConfigurationReporterProvider configurationReporterProvider, IInstallerPathsProvider installerPathsProvider)
        {
            Require.NotNull(configWizardRunner, nameof(configWizardRunner));
            Require.NotNull(logFunc, nameof(logFunc));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(configurationReporterProvider, nameof(configurationReporterProvider));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            this.configWizardRunner = configWizardRunner;
            this.registryProvider = registryProvider;
            this.configurationReporterProvider = configurationReporterProvider;
            this.installerPathsProvider = installerPathsProvider;
            logger = logFunc(GetType());
        }

        public void StartConfiguration()
        {
            try
            {
                logger.Info("Start Configuration Wizard requested.");

                if (ShouldBeStartedManually())
                {
                    logger.Info("Configuration Wizard should be started manually.");
                    // ToArray materialises the reporter sequence before ForEach runs, so each
                    // reporter receives one ActionRequired notification and the method returns
                    // without running the wizard.
                    configurationReporterProvider.GetReporters().ToArray()
                        .ForEach(reporter => reporter.SendProgress(ProgressStatus.ActionRequired));
                    return;
                }

                // The config file is the silent config name joined under InstallersLocation by
                // Path.Combine.
                var options = new ConfigWizardStartOptions
                {
                    IsSilentMode = true,
                    ConfigFile = Path.Combine(installerPathsProvider.InstallersLocation,
                        Constants.FalconSilentConfigName),
                    IsCentralizedUpgrade = true
                };

                configWizardRunner.Run(options);

                logger.Info("Configuration Wizard started.");
            }
            catch (Exception ex)
            {
                // The exception is rethrown after logging. Because IncludeExceptionDetailInFaults
                // is set, the WCF client receives its details in the fault.
                logger.Error("Failed to run Configuration Wizard.", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns true only when the value exists, reads as an Int32 and equals 1. A missing value
        /// or any other number, such as 0 or 2, lets the silent run go ahead.
        /// </summary>
        private bool ShouldBeStartedManually()
        {
            return registryProvider.TryGetValueAsInt32("Software\\Wow6432Node\\ValteMex.Net\\SWNetPerfMon\\Wizard", "ManualRunRequired",
                       out var manualRunRequired) && manualRunRequired == 1;
        }
    }
}
