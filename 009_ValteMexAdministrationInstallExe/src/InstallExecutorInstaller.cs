/*
 * Registers the install executor's services with a Castle Windsor container, which calls Install
 * when this installer is passed to it. Each interface is mapped to one implementation through the
 * RegisterSingleton, RegisterTransient or SafeRegisterTransient helpers. Some interfaces get
 * several implementations, and some implementations are exposed under two interfaces. Changing a
 * helper call changes whether consumers share one instance or get a new one. Moving lines changes
 * the order in which same-interface components are registered.
 */
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Operations;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.InstallExecutor.Executors.ConfigWizard;
using ValteMex.Administration.InstallExecutor.Executors.Uninstall;
using ValteMex.Administration.InstallExecutor.InstallerConditions;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.InstallExecutor.Session;
using ValteMex.Administration.InstallExecutor.Starters;
using ValteMex.Administration.InstallExecutor.UninstallationWarnings;
using ValteMex.Administration.ProductCatalog;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.UpdatePathResolver;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Registry;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.Contract.Utils.Extensions;
using SystemInterface.Microsoft.Win32;
using SystemInterface.Diagnostics;
using SystemWrapper.Microsoft.Win32;
using SystemWrapper.Diagnostics;

namespace ValteMex.Administration.InstallExecutor
{
    public class InstallExecutorInstaller : IWindsorInstaller
    {
        /// <summary>
        /// Windsor component name given to the installation manager registration. Names must be
        /// unique within a container, so a second registration with this name would fail.
        /// </summary>
        private const string InstallationManagerName = "installationManager";

        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.RegisterSingleton<IWindowsInstaller, WindowsInstallerWrapper>();
            container.RegisterSingleton<IExecutorFactory, ExecutorFactory>();
            container.RegisterTransient<IActionExecutor, ActionExecutor>();
            container.RegisterSingleton<IUninstallationManager, UninstallationManager>();
            container.RegisterSingleton<IRepairManager, RepairManager>();
            container.RegisterSingleton<IOfflinePreStageManager, OfflinePreStageManager>();

            // The manager is the only component here registered under an explicit name. Code that
            // resolves it by name depends on this constant matching.
            container.RegisterSingleton<IInstallationManager, InstallationManager>(InstallationManagerName);

            container.RegisterTransient<IMsiInstallCondition, MsiInstallCondition>();
            container.RegisterTransient<IMspInstallCondition, MspInstallCondition>();

            container.RegisterTransient<IInstallMessageNotifier, InstallMessageNotifier>();
            container.RegisterTransient<IInstallMessageNotifierFactory, InstallMessageNotifierFactory>();
            container.RegisterTransient<IInstallMessageProcessorFactory, InstallMessageProcessorFactory>();
            container.RegisterTransient<IInstallMessageProcessor, InstallMessageProcessor>();

            container.RegisterTransient<IInstallerConditionFactory, InstallerConditionFactory>();
            container.RegisterTransient<IConfigWizardRunner, ConfigWizardRunner>();
            container.RegisterTransient<IDirectoryCopier, SqlServerLogsCopier>();

            container.RegisterTransient<IProcess, ProcessWrap>();

            container.RegisterTransient<IInstallerConditionEvaluator, InstallerConditionEvaluator>();
            // Four implementations share IInstallChainSubFilter. Windsor keeps registration order
            // when all components for a service are resolved together, so reordering these lines
            // changes the order in which the sub-filters are handed out.
            container.RegisterTransient<IInstallChainSubFilter, SqlServerInstallChainSubFilter>();
            container.RegisterTransient<IInstallChainSubFilter, DuplicateFilesInstallChainSubFilter>();
            container.RegisterTransient<IInstallChainSubFilter, IsDemoInstallChainSubFilter>();
            container.RegisterTransient<IInstallChainSubFilter, VirsecInstallChainSubFilter>();
            // The chain filter is registered after its sub-filters. Windsor resolves lazily, so
            // this order is not required for resolution.
            container.RegisterTransient<IInstallChainFilter, InstallChainFilter>();
            container.RegisterTransient<IMsiHasEmbededTransformQuery, MsiHasEmbededTransformQuery>();

            // Only these two registrations use SafeRegisterTransient; every other line uses the
            // plain helpers.
            container.SafeRegisterTransient<IRegistry, RegistryWrap>();
            container.SafeRegisterTransient<IRegistryProvider, RegistryProvider>();

            container.RegisterTransient<IInstallerDbWebApiClient, InstallerDbWebApiClient>();
            container.RegisterTransient<IConfigurationProgressReporter, CentralizedUpgradeConfigurationProgressReporter>();

            // Three components are registered as IStateChangeAction: the download starter here and
            // the two starters below.
            container.RegisterTransient<IStateChangeAction, ScalabilityEnginesDownloadStarter>();
            // One ConfigurationWizardStarter registration serves both the IStateChangeAction list
            // and direct requests for IConfigurationWizardStarter.
            container.RegisterTranscientForTwoInterfaces<IStateChangeAction, IConfigurationWizardStarter, ConfigurationWizardStarter>();
            // Same two-interface registration as the line above, for the installation starter.
            container.RegisterTranscientForTwoInterfaces<IStateChangeAction, IInstallationStarter, InstallationStarter>();

            container.RegisterSingleton<IFalconPathProvider, FalconPathProvider>();

            // Uninstallation warnings
            container.RegisterTransient<IUninstallationWarning, MainPollerWithScalabilityEngineUninstallationWarning>();
            // Together with the line above, four warning types are registered under
            // IUninstallationWarning. Their relative order is the order Windsor returns them when
            // all are resolved.
            container.RegisterTransient<IUninstallationWarning, StandbyServerUninstallationWarning>();
            container.RegisterTransient<IUninstallationWarning, PollerNodesUninstallationWarning>();
            container.RegisterTransient<IUninstallationWarning, WebSiteReportJobsUninstallationWarning>();

            container.RegisterTransient<IUninstallationConfirmation, UninstallationConfirmation>();
            container.RegisterTransient<IAgentUninstallItemProvider, AgentUninstallItemProvider>();
            container.RegisterTransient<IWpmPlayerUninstallItemProvider, WpmPlayerUninstallItemProvider>();
            container.RegisterTransient<IUninstallationExceptionsProvider, UninstallationExceptionsProvider>();
            // Unlike the other uninstall item providers, this one goes through RegisterSingleton.
            container.RegisterSingleton<IUninstallChainItemsProvider, UninstallChainItemsProvider>();
            container.RegisterTransient<ISetupInfoLogger, SetupInfoLogger>();
        }
    }
}
