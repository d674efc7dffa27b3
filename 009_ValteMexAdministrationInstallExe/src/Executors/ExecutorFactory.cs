/*
 * Builds a new executor for each installation, uninstall and maintenance step of an install chain,
 * handing each one the subset of collaborators it needs. The constructor passes every injected
 * dependency to Require.NotNull and stores it in a readonly field. No Create method keeps or
 * reuses what it builds, so every call yields a fresh executor. All executors made by one factory
 * share the same collaborator instances, such as the scheduler, the message notifier factory and
 * the one ServiceExecutorOptions built here. Only CreateDownloadExecutorOrNull chooses between
 * executor types, and it may return null; creating a FalconInstallerExecutor writes a path into
 * the shared path provider.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Installer.Session.Executors;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Download;
using ValteMex.Administration.InstallExecutor.Executors.Uninstall;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Helpers;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.WindowsServices;
using SystemInterface.Diagnostics;
using SystemInterface.IO;
using IProcess = SystemInterface.Diagnostics.IProcess;

namespace ValteMex.Administration.InstallExecutor.Executors;

/// <summary>
/// Every Create method copies field references into a new object, so the factory itself holds no
/// per-call state. Calls in any order give independent executors; effects can pass between
/// executors only through the shared collaborators.
/// </summary>
public class ExecutorFactory : IExecutorFactory
{
    private readonly IServiceManager serviceManager;
    private readonly ITranslator translator;
    /// <summary>
    /// Forwarded unchanged to the executors and never invoked by the factory itself; executors such
    /// as FalconInstallerExecutor call it with their own type to get a logger.
    /// </summary>
    private readonly Func<Type, ILogger> loggerFactory;
    private readonly IDownloadRequestFactory downloadFactory;
    private readonly IDownloadExecutorOptions downloadOptions;
    /// <summary>
    /// One scheduler instance is handed to most executors built here; OpkgInstaller,
    /// FalconInstallerExecutor, RecoveryDataWriterExecutor and InstallersFolderCleanupExecutor are
    /// built without it.
    /// </summary>
    private readonly IScheduler rxScheduler;
    /// <summary>
    /// Shared by the executors that report progress messages; several uninstall and cleanup
    /// executors, such as the leftover cleaners and DbCleanupExecutor, are built without it.
    /// </summary>
    private readonly IInstallMessageNotifierFactory messageNotifierFactory;
    private readonly IInstallMessageProcessorFactory installMessageProcessorFactory;
    private readonly IInstallerPathsProvider installerPathsProvider;
    private readonly IFile file;
    private readonly IDirectory directory;
    private readonly IChecksumVerifier checksumVerifier;
    private readonly ILogFilePathProvider logFilePathProvider;
    private readonly IOptions options;
    private readonly IInstallerVariablesStore installerVariablesStore;
    private readonly IRegistryProvider registryProvider;
    private readonly IInstallationSession installationSession;
    private readonly IMsiHasEmbededTransformQuery msiHasEmbededTransformQuery;
    private readonly IMsiInfoReader msiInfoReader;
    private readonly IFalconPathProvider falconPathProvider;
    private readonly IInstallationRecoveryDataWriter installationRecoveryDataWriter;
    private readonly IWindowsInstaller windowsInstaller;
    private readonly ICurrentOrionConfiguration currentOrionConfiguration;
    private readonly IFileHelper fileHelper;
    private readonly IWebSiteManager webSiteManager;
    private readonly IConsoleWrapper consoleWrapper;
    private readonly IOrionServerTypeDetector orionServerTypeDetector;
    private readonly IOrionDbDataProvider orionDbDataProvider;
    private readonly IHostConfiguration hostConfiguration;
    private readonly IProcess process;
    private readonly IMsiInstallCondition msiInstallCondition;
    private readonly IMspInstallCondition mspInstallCondition;
    private readonly IUninstallationExceptionsProvider exceptionsProvider;
    private readonly IInstalledPackagesDetector installedPackagesDetector;
    private readonly IProductModelSelector productModelSelector;
    private readonly IInstallChainItemProvider installChainItemProvider;
    private readonly IOrionServiceStatusChecker serviceStatusChecker;
    private readonly IOipTimerFactory oipTimerFactory;
    private readonly IOipHandler oipHandler;
    private readonly IInstalledFeaturesStore installedFeaturesStore;
    private readonly IFilesAttributeSetter filesAttributeSetter;
    private readonly IOrionServiceDisabler orionServiceDisabler;
    private readonly IRequirementsProvider requirementsProvider;
    private readonly IProcessStatics processStatics;
    private readonly IServerCertificateUpgradeService certificateUpgradeService;
    private readonly IWindowsServiceController serviceController;
    private readonly IAwaiter awaiter;
    /// <summary>
    /// Built in the constructor rather than injected, so the timeouts it carries are fixed by this
    /// class and cannot be supplied by the caller.
    /// </summary>
    private readonly ServiceExecutorOptions serviceExecutorOptions;
    private readonly IVirsecCliWrapper virsecCliWrapper;

    /// <summary>
    /// Each parameter goes through Require.NotNull before any field is assigned, so if that check
    /// throws for a null argument, construction stops before the factory holds anything. Each
    /// parameter then lands in the field of the same name; serviceExecutorOptions is the only field
    /// not taken from a parameter.
    /// </summary>
    public ExecutorFactory(IServiceManager serviceManager, ITranslator translator, Func<Type, ILogger> loggerFactory, IDownloadRequestFactory downloadFactory, IMsiInstallCondition msiInstallCondition, IMspInstallCondition mspInstallCondition, IDownloadExecutorOptions downloadOptions, IScheduler rxScheduler, IInstallMessageNotifierFactory messageNotifierFactory, IInstallMessageProcessorFactory installMessageProcessorFactory, IInstallerPathsProvider installerPathsProvider, IFile file, IDirectory directory, IOipTimerFactory oipTimerFactory, IOipHandler oipHandler, IChecksumVerifier checksumVerifier, ILogFilePathProvider logFilePathProvider, IOptions options, IInstallerVariablesStore installerVariablesStore, IRegistryProvider registryProvider, IInstallationSession installationSession, IMsiHasEmbededTransformQuery msiHasEmbededTransformQuery, IMsiInfoReader msiInfoReader, IFalconPathProvider falconPathProvider, IInstallationRecoveryDataWriter installationRecoveryDataWriter, IWindowsInstaller windowsInstaller, ICurrentOrionConfiguration currentOrionConfiguration, IFileHelper fileHelper, IWebSiteManager webSiteManager, IConsoleWrapper consoleWrapper, IOrionServerTypeDetector orionServerTypeDetector, IOrionDbDataProvider orionDbDataProvider, IHostConfiguration hostConfiguration, IProcess process, IUninstallationExceptionsProvider exceptionsProvider, IInstalledPackagesDetector installedPackagesDetector, IProductModelSelector productModelSelector, IInstallChainItemProvider installChainItemProvider, IOrionServiceStatusChecker serviceStatusChecker, IInstalledFeaturesStore installedFeaturesStore, IFilesAttributeSetter filesAttributeSetter, IOrionServiceDisabler orionServiceDisabler, IRequirementsProvider requirementsProvider, IProcessStatics processStatics, IServerCertificateUpgradeService certificateUpgradeService, IWindowsServiceController serviceController, IAwaiter awaiter, IVirsecCliWrapper virsecCliWrapper)
    {
        Require.NotNull(filesAttributeSetter, nameof(filesAttributeSetter));
        Require.NotNull(serviceManager, nameof(serviceManager));
        Require.NotNull(translator, nameof(translator));
        Require.NotNull(loggerFactory, nameof(loggerFactory));
        Require.NotNull(downloadFactory, nameof(downloadFactory));
        Require.NotNull(msiInstallCondition, nameof(msiInstallCondition));
        Require.NotNull(mspInstallCondition, nameof(mspInstallCondition));
        Require.NotNull(downloadOptions, nameof(downloadOptions));
        Require.NotNull(rxScheduler, nameof(rxScheduler));
        Require.NotNull(messageNotifierFactory, nameof(messageNotifierFactory));
        Require.NotNull(installMessageProcessorFactory, nameof(installMessageProcessorFactory));
        Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
        Require.NotNull(file, nameof(file));
        Require.NotNull(directory, nameof(directory));
        Require.NotNull(falconPathProvider, nameof(falconPathProvider));
        Require.NotNull(oipTimerFactory, nameof(oipTimerFactory));
        Require.NotNull(oipHandler, nameof(oipHandler));
        Require.NotNull(checksumVerifier, nameof(checksumVerifier));
        Require.NotNull(logFilePathProvider, nameof(logFilePathProvider));
        Require.NotNull(options, nameof(options));
        Require.NotNull(installerVariablesStore, nameof(installerVariablesStore));
        Require.NotNull(registryProvider, nameof(registryProvider));
        Require.NotNull(installationSession, nameof(installationSession));
        Require.NotNull(msiHasEmbededTransformQuery, nameof(msiHasEmbededTransformQuery));
        Require.NotNull(msiInfoReader, nameof(msiInfoReader));
        Require.NotNull(installationRecoveryDataWriter, nameof(installationRecoveryDataWriter));
        Require.NotNull(windowsInstaller, nameof(windowsInstaller));
        Require.NotNull(currentOrionConfiguration, nameof(currentOrionConfiguration));
        Require.NotNull(fileHelper, nameof(fileHelper));
        Require.NotNull(webSiteManager, nameof(webSiteManager));
        Require.NotNull(registryProvider, nameof(registryProvider));
        Require.NotNull(consoleWrapper, nameof(consoleWrapper));
        Require.NotNull(orionServerTypeDetector, nameof(orionServerTypeDetector));
        Require.NotNull(orionDbDataProvider, nameof(orionDbDataProvider));
        Require.NotNull(hostConfiguration, nameof(hostConfiguration));
        Require.NotNull(process, nameof(process));
        Require.NotNull(exceptionsProvider, nameof(exceptionsProvider));
        Require.NotNull(installedPackagesDetector, nameof(installedPackagesDetector));
        Require.NotNull(productModelSelector, nameof(productModelSelector));
        Require.NotNull(installChainItemProvider, nameof(installChainItemProvider));
        Require.NotNull(serviceStatusChecker, nameof(serviceStatusChecker));
        Require.NotNull(installedFeaturesStore, nameof(installedFeaturesStore));
        Require.NotNull(orionServiceDisabler, nameof(orionServiceDisabler));
        Require.NotNull(requirementsProvider, nameof(requirementsProvider));
        Require.NotNull(processStatics, nameof(processStatics));
        Require.NotNull(certificateUpgradeService, nameof(certificateUpgradeService));
        Require.NotNull(serviceController, nameof(serviceController));
        Require.NotNull(awaiter, nameof(awaiter));
        Require.NotNull(virsecCliWrapper, "virsecCliWrapper");
        this.installedFeaturesStore = installedFeaturesStore;
        this.filesAttributeSetter = filesAttributeSetter;
        // One options instance with 60-second operation and status-check timeouts is shared by the service
        // manager executor and the service cleanup executor, so changing these numbers changes
        // both.
        this.serviceExecutorOptions = new ServiceExecutorOptions(serviceOperationTimeoutSeconds: 60, serviceStatusCheckTimeoutSeconds: 60);
        this.serviceManager = serviceManager;
        this.translator = translator;
        this.loggerFactory = loggerFactory;
        this.downloadFactory = downloadFactory;
        this.msiInstallCondition = msiInstallCondition;
        this.mspInstallCondition = mspInstallCondition;
        this.downloadOptions = downloadOptions;
        this.rxScheduler = rxScheduler;
        this.messageNotifierFactory = messageNotifierFactory;
        this.installMessageProcessorFactory = installMessageProcessorFactory;
        this.installerPathsProvider = installerPathsProvider;
        this.file = file;
        this.directory = directory;
        this.oipTimerFactory = oipTimerFactory;
        this.oipHandler = oipHandler;
        this.checksumVerifier = checksumVerifier;
        this.logFilePathProvider = logFilePathProvider;
        this.options = options;
        this.installerVariablesStore = installerVariablesStore;
        this.registryProvider = registryProvider;
        this.installationSession = installationSession;
        this.msiHasEmbededTransformQuery = msiHasEmbededTransformQuery;
        this.msiInfoReader = msiInfoReader;
        this.falconPathProvider = falconPathProvider;
        this.installationRecoveryDataWriter = installationRecoveryDataWriter;
        this.windowsInstaller = windowsInstaller;
        this.currentOrionConfiguration = currentOrionConfiguration;
        this.fileHelper = fileHelper;
        this.webSiteManager = webSiteManager;
        this.consoleWrapper = consoleWrapper;
        this.orionServerTypeDetector = orionServerTypeDetector;
        this.orionDbDataProvider = orionDbDataProvider;
        this.hostConfiguration = hostConfiguration;
        this.process = process;
        this.exceptionsProvider = exceptionsProvider;
        this.installedPackagesDetector = installedPackagesDetector;
        this.productModelSelector = productModelSelector;
        this.installChainItemProvider = installChainItemProvider;
        this.serviceStatusChecker = serviceStatusChecker;
        this.orionServiceDisabler = orionServiceDisabler;
        this.requirementsProvider = requirementsProvider;
        this.processStatics = processStatics;
        this.certificateUpgradeService = certificateUpgradeService;
        this.serviceController = serviceController;
        this.awaiter = awaiter;
        this.virsecCliWrapper = virsecCliWrapper;
    }

    /// <summary>
    /// The operation is forwarded untouched; the executor also gets the shared status checker and
    /// the shared options instance built in the constructor.
    /// </summary>
    public IExecutor CreateServiceManagerExecutor(ServiceOperation operation)
    {
        return new ServiceManagerExecutor(serviceManager, operation, translator, loggerFactory, rxScheduler, messageNotifierFactory, serviceStatusChecker, serviceExecutorOptions);
    }

    public IExecutor CreateEventLogServiceRestartExecutor()
    {
        return new EventLogServiceRestartExecutor(translator, loggerFactory, rxScheduler, messageNotifierFactory, registryProvider);
    }

    /// <summary>
    /// Of all executors built here, only this one receives serviceController; it also gets the
    /// installation session, process, directory and file helper.
    /// </summary>
    public IExecutor CreateServiceCleanupExecutor()
    {
        return new ServiceCleanupExecutor(translator, loggerFactory, rxScheduler, messageNotifierFactory, serviceExecutorOptions, process, installationSession, serviceController, directory, fileHelper);
    }

    /// <summary>
    /// The only executor given processStatics.
    /// </summary>
    public IExecutor CreateSwAppProcessKillerExecutor()
    {
        return new SwAppProcessKillerExecutor(translator, loggerFactory, rxScheduler, messageNotifierFactory, processStatics);
    }

    /// <summary>
    /// The only executor given the certificate upgrade service.
    /// </summary>
    public IExecutor CreateServerCertificateUpgradeExecutor()
    {
        return new ServerCertificateUpgradeExecutor(rxScheduler, messageNotifierFactory, certificateUpgradeService, loggerFactory, translator);
    }

    /// <summary>
    /// The only executor given the service disabler.
    /// </summary>
    public IExecutor CreateServiceDisablerExecutor()
    {
        return new ServiceDisablerExecutor(orionServiceDisabler, rxScheduler, messageNotifierFactory, loggerFactory, translator);
    }

    /// <summary>
    /// Picks an executor by the item's InstallerSource. Callers must handle a null return, which
    /// comes from a null or virtual item, a Local source without forced download, or an Unknown
    /// source.
    /// </summary>
    public IExecutor? CreateDownloadExecutorOrNull(InstallChainItem installChainItem)
    {
        // The property pattern is false both for a null item and for a virtual one, so either
        // falls through to the final return null without reading InstallerSource.
        if (installChainItem is { IsVirtual: false })
            switch (installChainItem.InstallerSource)
            {
                // Internet and Cached share one branch and get a DownloadExecutor built with
                // identical arguments.
                case InstallerSource.Internet:
                case InstallerSource.Cached:
                    return new DownloadExecutor(installChainItem, downloadFactory, downloadOptions, translator, file, loggerFactory, rxScheduler, messageNotifierFactory, oipTimerFactory);
                // Bundled gets OfflineInstallersCopyExecutor instead, the only branch that passes
                // options and filesAttributeSetter.
                case InstallerSource.Bundled:
                    return new OfflineInstallersCopyExecutor(installChainItem, file, installerPathsProvider, translator, rxScheduler, messageNotifierFactory, loggerFactory, oipTimerFactory, options, filesAttributeSetter);
                case InstallerSource.Local:
                    {
                        // Local items get no executor unless ForceDownload is set. Example:
                        // ForceDownload false gives null; true gives the same DownloadExecutor as
                        // an Internet item.
                        if (!downloadOptions.ForceDownload)
                            return null;
                        return new DownloadExecutor(installChainItem, downloadFactory, downloadOptions, translator, file, loggerFactory, rxScheduler, messageNotifierFactory, oipTimerFactory);
                    }
                // Unknown yields a plain null, not an error, unlike any unlisted value.
                case InstallerSource.Unknown:
                    return null;
                // Any enum value not listed above, such as a newly added member or a cast integer,
                // throws with the value in the message instead of returning null.
                default:
                    throw new InvalidOperationException($"Not recognized Installer source: {installChainItem.InstallerSource}");
            }

        // Reached only for null or virtual items, since every switch branch returns or throws.
        return null;
    }

    /// <summary>
    /// Like every Create method except CreateDownloadExecutorOrNull, this does not look at the
    /// item, so the choice of installer kind is left to the caller.
    /// </summary>
    public IExecutor CreateExecutableInstallerExecutor(InstallChainItem item)
    {
        return new ExecutableInstallerExecutor(item, translator, installerVariablesStore, loggerFactory, rxScheduler, messageNotifierFactory, installerPathsProvider, oipTimerFactory, checksumVerifier, logFilePathProvider);
    }

    /// <summary>
    /// Receives the same msiInstallCondition instance as MsiExecutor, along with the shared
    /// windowsInstaller and awaiter.
    /// </summary>
    public IExecutor CreateMsiUninstallExecutor(InstallChainItem item)
    {
        return new MsiUninstallExecutor(item, translator, loggerFactory, rxScheduler, logFilePathProvider, options, installationSession, windowsInstaller, oipHandler, msiInstallCondition, awaiter);
    }

    /// <summary>
    /// The only executor given msiHasEmbededTransformQuery and msiInfoReader; it shares
    /// installMessageProcessorFactory and windowsInstaller with MspExecutor and takes nineteen
    /// arguments in all.
    /// </summary>
    public IExecutor CreateMsiExecutor(InstallChainItem item)
    {
        return new MsiExecutor(item, translator, installerVariablesStore, msiInstallCondition, loggerFactory, rxScheduler, messageNotifierFactory, installerPathsProvider, oipTimerFactory, checksumVerifier, oipHandler, logFilePathProvider, options, installationSession, msiHasEmbededTransformQuery, installMessageProcessorFactory, msiInfoReader, windowsInstaller, awaiter);
    }

    /// <summary>
    /// The only executor given mspInstallCondition.
    /// </summary>
    public IExecutor CreateMspExecutor(InstallChainItem item)
    {
        return new MspExecutor(item, translator, installerVariablesStore, loggerFactory, rxScheduler, messageNotifierFactory, installerPathsProvider, oipTimerFactory, checksumVerifier, oipHandler, mspInstallCondition, installMessageProcessorFactory, options, windowsInstaller, logFilePathProvider);
    }

    /// <summary>
    /// Built without checksumVerifier or oipHandler, unlike the MSI and MSP executors.
    /// </summary>
    public IExecutor CreateScriptExecutor(InstallChainItem item)
    {
        return new ScriptExecutor(item, translator, installerVariablesStore, loggerFactory, rxScheduler, messageNotifierFactory, oipTimerFactory, installerPathsProvider, logFilePathProvider);
    }

    public IExecutor CreateBundleExecutor(InstallChainItem item)
    {
        return new BundleExecutor(item, translator, loggerFactory, rxScheduler, messageNotifierFactory, registryProvider);
    }

    /// <summary>
    /// Takes no chain item; the directory, file and variable store it receives are the same
    /// instances that the other executors use.
    /// </summary>
    public IExecutor CreateBetaFileExecutor()
    {
        return new BetaFileExecutor(translator, loggerFactory, rxScheduler, installerVariablesStore, messageNotifierFactory, directory, file);
    }

    public IExecutor CreateHaRegistryExecutor()
    {
        return new HaRegistryExecutor(translator, loggerFactory, installationSession, rxScheduler, registryProvider, messageNotifierFactory);
    }

    /// <summary>
    /// Arguments start with file and directory, an order that differs from the other executors; it
    /// gets checksumVerifier and installationSession but no translator or scheduler.
    /// </summary>
    public IExecutor CreateOpkgInstaller(InstallChainItem item)
    {
        return new OpkgInstaller(file, directory, messageNotifierFactory, installerPathsProvider, checksumVerifier, installationSession, item, loggerFactory);
    }

    /// <summary>
    /// Creating this has an immediate effect: the executor's constructor resolves the item's local
    /// installer path and stores it in the shared falconPathProvider. That value replaces whatever
    /// the provider held or would load from its store, even if the executor is never run.
    /// </summary>
    public IExecutor CreateFalconInstallerExecutor(InstallChainItem item)
    {
        return new FalconInstallerExecutor(item, loggerFactory, installerPathsProvider, falconPathProvider);
    }

    /// <summary>
    /// The chain goes through ToArrayIfNeeded before being handed on, whereas
    /// CreateInstallersFolderCleanUpExecutor passes its sequence as given.
    /// </summary>
    public IExecutor CreateRecoveryDataWriterExecutor(IEnumerable<InstallChainItem> installChain)
    {
        return new RecoveryDataWriterExecutor(installationRecoveryDataWriter, installChain.ToArrayIfNeeded(), loggerFactory);
    }

    /// <summary>
    /// legacyOrion is forwarded unchanged; the data leftovers cleaner takes the same flag, and both
    /// cleaners share oipHandler and exceptionsProvider.
    /// </summary>
    public IExecutor CreateRegistryLeftoversCleanerExecutor(bool legacyOrion)
    {
        return new RegistryLeftoversCleanerExecutor(translator, loggerFactory, rxScheduler, registryProvider, oipHandler, exceptionsProvider, legacyOrion);
    }

    public IExecutor CreateDataLeftoversCleanerExecutor(bool legacyOrion)
    {
        return new DataLeftoversCleanerExecutor(translator, loggerFactory, rxScheduler, directory, installerPathsProvider, currentOrionConfiguration, fileHelper, oipHandler, consoleWrapper, exceptionsProvider, legacyOrion);
    }

    /// <summary>
    /// Gets oipHandler, options and the server type detector but no message notifier factory, like
    /// the other uninstall executors below.
    /// </summary>
    public IExecutor CreateWebsiteUninstallExecutor()
    {
        return new WebsiteUninstallExecutor(translator, loggerFactory, rxScheduler, webSiteManager, registryProvider, oipHandler, orionServerTypeDetector, options);
    }

    /// <summary>
    /// The only executor given the database data provider and host configuration.
    /// </summary>
    public IExecutor CreateDbCleanupExecutor()
    {
        return new DbCleanupExecutor(translator, loggerFactory, rxScheduler, oipHandler, orionServerTypeDetector, orionDbDataProvider, hostConfiguration);
    }

    /// <summary>
    /// Shares serviceManager with ServiceManagerExecutor but is not given serviceExecutorOptions.
    /// </summary>
    public IExecutor CreateWindowsServiceUninstallExecutor()
    {
        return new WindowsServiceUninstallExecutor(serviceManager, rxScheduler, loggerFactory, process, oipHandler, translator, options, registryProvider);
    }

    /// <summary>
    /// The only executor given the installed packages detector, product model selector, chain item
    /// provider and requirements provider; it receives the caller's sequence as is.
    /// </summary>
    public IExecutor CreateInstallersFolderCleanUpExecutor(IEnumerable<InstallChainItem> installChain)
    {
        return new InstallersFolderCleanupExecutor(installerPathsProvider, installedPackagesDetector, productModelSelector, installChainItemProvider, requirementsProvider, loggerFactory, file, directory, translator, installChain);
    }

    /// <summary>
    /// The only executor given installedFeaturesStore.
    /// </summary>
    public IExecutor CreateInstalledFeaturesPersistenceExecutor()
    {
        return new InstalledFeaturesPersistenceExecutor(installedFeaturesStore, rxScheduler, loggerFactory, messageNotifierFactory, translator);
    }

    /// <summary>
    /// Takes a single chain item, like the download executor, and is also given installationSession
    /// and oipTimerFactory.
    /// </summary>
    public IExecutor CreateSbomCopyExecutor(InstallChainItem installChainItem)
    {
        return new SbomCopyExecutor(installChainItem, file, directory, installerPathsProvider, translator, rxScheduler, messageNotifierFactory, installationSession, loggerFactory, oipTimerFactory);
    }

    /// <summary>
    /// The stop and start executors get the same wrapper instance, translator, scheduler and logger
    /// factory; only the executor type differs.
    /// </summary>
    public IExecutor CreateVspStopExecutor() => new VspStopExecutor(translator, rxScheduler, loggerFactory, virsecCliWrapper);

    public IExecutor CreateVspStartExecutor() => new VspStartExecutor(translator, rxScheduler, loggerFactory, virsecCliWrapper);
}
