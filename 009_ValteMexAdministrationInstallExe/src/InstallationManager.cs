/*
 * Runs a product installation as an ordered chain of executors and reports its progress, errors
 * and outcome to the registered reporters. StartInstallation stores the requested items and starts
 * Execute, unless a run is already going, in which case it returns that run's task. Execute may
 * first uninstall a legacy platform, then builds the chain once in PopulateInstallChain and runs
 * each executor's message stream to completion, one executor at a time. Message handlers map
 * progress, errors, aborts and files-in-use onto reporters and set a shared stop flag, which the
 * loop checks after each executor. A finished run then writes registry values, restarts a service
 * and runs or schedules the configuration wizard.
 */
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.Baseline;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.DataProviders.EvaluationLead;
using ValteMex.Administration.DataProviders.Recovery;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.Downloader.Packaging;
using ValteMex.Administration.InstallExecutor.Exceptions;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.InstallExecutor.Executors.ConfigWizard;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Administration.WindowsServices;
using ValteMex.ReleaseManagement.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace ValteMex.Administration.InstallExecutor
{
    /// <summary>
    /// Holds the state of one installation run across the executor loop and the message callbacks:
    /// the built chain, the executor now running, the progress so far and the stop flag. Reset
    /// clears the chain so that the next run rebuilds it.
    /// </summary>
    internal class InstallationManager : IInstallationManager, IResetable
    {
        private const string missingInstallSourcefixItToolLink = "https://support.microsoft.com/en-us/help/17588";
        private readonly IRefreshService refreshService;
        private readonly IExecutorFactory executorFactory;
        private readonly IInstallationReporterProvider reporterProvider;
        private readonly IConfigWizardRunner configWizardRunner;
        private readonly IOipHandler oipHandler;
        private readonly ITranslator translator;
        private readonly IInstallationSession installationSession;
        private readonly IBaselineTimeLogger baselineLogger;
        private readonly IInstallerAvailabilityChecker availabilityChecker;
        /// <summary>
        /// Serializes StartInstallation, so two callers cannot both see no running task and each
        /// start Execute.
        /// </summary>
        private readonly object singleInstallLockObject = new object();
        /// <summary>
        /// The executor whose messages are being handled. Progress calculation and error texts read
        /// it, so it must be set before that executor's Execute is called.
        /// </summary>
        private IExecutor currentChainItem;
        private readonly IDirectoryCopier directoryCopier;

        /// <summary>
        /// Built by PopulateInstallChain and reused by later runs until Reset clears it or a run
        /// ends stopped.
        /// </summary>
        private IExecutor[] installChain;
        /// <summary>
        /// Created fresh for each run from the chain just built, so its weights match the executors
        /// being run.
        /// </summary>
        private InstallationProgressCalculator progressCalculator;
        /// <summary>
        /// Passed to the uninstall step only when a legacy platform is detected. A null here
        /// becomes an empty list.
        /// </summary>
        private List<InstallChainItem> legacyPackagesToUninstall;
        /// <summary>
        /// The unfiltered request. Filtering copies are made from it, while the beta, cleanup and
        /// recovery executors and the registry product-code lookup read it directly.
        /// </summary>
        private List<InstallChainItem> installChainItems;
        /// <summary>
        /// Non-null only while a run is in progress. StartInstallation returns it instead of
        /// starting a second run.
        /// </summary>
        private Task runningTask;
        /// <summary>
        /// Overall percentage. Set to -1 at the start of a run so that the first progress message
        /// always raises it, and set to 100 on success.
        /// </summary>
        private float overallProgress;
        /// <summary>
        /// Set by AbortInstallation and by the error, abort and files-in-use handlers. It is
        /// checked only after each executor's message stream finishes, so the running executor is
        /// never cut short.
        /// </summary>
        private bool stopInstallation;
        /// <summary>
        /// Caller callback. It gets (null, null) when a run starts and the exception with its
        /// report on each failure.
        /// </summary>
        private Action<Exception, ErrorReport> exceptionHandler;
        /// <summary>
        /// Makes SendInstallChainToOip emit the chain only on the first StartInstallation of this
        /// instance.
        /// </summary>
        private bool installationRetried;
        private readonly IInstallChainFilter installChainFilter;
        private readonly IInstallerConditionEvaluator installerConditionEvaluator;
        private readonly IOptions options;
        private readonly IInstallerDbWebApiClient installerDBWebApiClient;
        private readonly IInstallationRecoveryDataWriter installationRecoveryDataWriter;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IActionExecutor errorReporter;
        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxy;
        private IReadOnlyCollection<OrionPackageReference> orionPackagesInstallers;
        private readonly IEvaluationLeadInfoFileRepository evaluationLeadInfoFileRepository;
        private readonly ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider;
        private readonly ISetupInfoLogger setupInfoLogger;
        private readonly IEvaluationLeadRegistrationFormRegistryProvider evaluationLeadLoginPageHandler;
        private readonly IConnectivityService connectivityService;
        private readonly IDownloaderControlSource downloaderControlSource;
        private readonly IRegistryProvider registryProvider;
        private readonly ILogger log;
        private readonly IUninstallationManager uninstallationManager;
        private readonly IConfigurationBackupHandler configurationBackupHandler;
        private readonly ILegacyModulesDetector legacyModulesDetector;
        private readonly IServiceManager serviceManager;
        private readonly IEocConfigDbDataProvider eocConfigDbDataProvider;
        private readonly IOipTimer overallInstallationTimer;
        private readonly IProductCatalogProvider productCatalogProvider;
        private readonly IPersistedProductCatalogProvider persistedProductCatalogProvider;
        private readonly IBrandingVersionProvider brandingVersionProvider;

        /// <summary>
        /// Checks that every dependency is non-null, stores each one, creates this instance's own
        /// overall timer and logger, and finally registers with the refresh service, so that Reset
        /// can be called only once all fields are set.
        /// </summary>
        public InstallationManager(
            IRefreshService refreshService,
            IExecutorFactory executorFactory,
            Func<Type, ILogger> loggerFactory,
            IInstallationReporterProvider reporterProvider,
            IOipTimerFactory oipTimerFactory,
            IConfigWizardRunner configWizardRunner,
            IOipHandler oipHandler,
            ITranslator translator,
            IInstallationSession installationSession,
            IBaselineTimeLogger baselineLogger,
            IInstallerAvailabilityChecker availabilityChecker,
            IDirectoryCopier directoryCopier,
            IInstallChainFilter installChainFilter,
            IInstallerConditionEvaluator installerConditionEvaluator,
            IOptions options,
            IInstallerDbWebApiClient boostrapperWebApiClient,
            IActionExecutor errorReporter,
            IInstallationRecoveryDataWriter installationRecoveryDataWriter,
            IHostConfiguration hostConfiguration,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxy,
            ISetupInfoLogger setupInfoLogger,
            IEvaluationLeadRegistrationFormRegistryProvider evaluationLeadLoginPageHandler,
            IEvaluationLeadInfoFileRepository evaluationLeadInfoFileRepository,
            ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider,
            IConnectivityService connectivityService,
            IDownloaderControlSource downloaderControlSource,
            IRegistryProvider registryProvider,
            IUninstallationManager uninstallationManager,
            IConfigurationBackupHandler configurationBackupHandler,
            ILegacyModulesDetector legacyModulesDetector,
            IServiceManager serviceManager,
            IEocConfigDbDataProvider eocConfigDbDataProvider,
            IProductCatalogProvider productCatalogProvider,
            IPersistedProductCatalogProvider persistedProductCatalogProvider,
            IBrandingVersionProvider brandingVersionProvider)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(executorFactory, nameof(executorFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(reporterProvider, nameof(reporterProvider));
            Require.NotNull(configWizardRunner, nameof(configWizardRunner));
            Require.NotNull(oipTimerFactory, nameof(oipTimerFactory));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(baselineLogger, nameof(baselineLogger));
            Require.NotNull(availabilityChecker, nameof(availabilityChecker));
            Require.NotNull(directoryCopier, nameof(directoryCopier));
            Require.NotNull(installChainFilter, nameof(installChainFilter));
            Require.NotNull(options, nameof(options));
            Require.NotNull(boostrapperWebApiClient, nameof(boostrapperWebApiClient));
            Require.NotNull(installerConditionEvaluator, nameof(installerConditionEvaluator));
            Require.NotNull(errorReporter, nameof(errorReporter));
            Require.NotNull(installationRecoveryDataWriter, nameof(installationRecoveryDataWriter));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(swAdminInternalProxy, nameof(swAdminInternalProxy));
            Require.NotNull(setupInfoLogger, nameof(setupInfoLogger));
            Require.NotNull(evaluationLeadInfoFileRepository, nameof(evaluationLeadInfoFileRepository));
            Require.NotNull(centralizedUpgradeInfoProvider, nameof(centralizedUpgradeInfoProvider));
            Require.NotNull(evaluationLeadLoginPageHandler, nameof(evaluationLeadLoginPageHandler));
            Require.NotNull(connectivityService, nameof(connectivityService));
            Require.NotNull(downloaderControlSource, nameof(downloaderControlSource));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(uninstallationManager, nameof(uninstallationManager));
            Require.NotNull(configurationBackupHandler, nameof(configurationBackupHandler));
            Require.NotNull(legacyModulesDetector, nameof(legacyModulesDetector));
            Require.NotNull(serviceManager, nameof(serviceManager));
            Require.NotNull(eocConfigDbDataProvider, nameof(eocConfigDbDataProvider));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            Require.NotNull(persistedProductCatalogProvider, nameof(persistedProductCatalogProvider));
            Require.NotNull(brandingVersionProvider, nameof(brandingVersionProvider));

            this.refreshService = refreshService;
            this.executorFactory = executorFactory;
            this.reporterProvider = reporterProvider;
            this.configWizardRunner = configWizardRunner;
            this.oipHandler = oipHandler;
            this.translator = translator;
            this.installationSession = installationSession;
            this.baselineLogger = baselineLogger;
            this.availabilityChecker = availabilityChecker;
            this.directoryCopier = directoryCopier;
            this.installChainFilter = installChainFilter;
            this.installerConditionEvaluator = installerConditionEvaluator;
            this.options = options;
            this.installerDBWebApiClient = boostrapperWebApiClient;
            this.installationRecoveryDataWriter = installationRecoveryDataWriter;
            this.hostConfiguration = hostConfiguration;
            this.errorReporter = errorReporter;
            this.swAdminInternalProxy = swAdminInternalProxy;
            this.setupInfoLogger = setupInfoLogger;
            this.evaluationLeadInfoFileRepository = evaluationLeadInfoFileRepository;
            this.centralizedUpgradeInfoProvider = centralizedUpgradeInfoProvider;
            this.evaluationLeadLoginPageHandler = evaluationLeadLoginPageHandler;
            this.connectivityService = connectivityService;
            this.downloaderControlSource = downloaderControlSource;
            this.overallInstallationTimer = oipTimerFactory.Create();
            this.registryProvider = registryProvider;
            this.uninstallationManager = uninstallationManager;
            this.configurationBackupHandler = configurationBackupHandler;
            this.legacyModulesDetector = legacyModulesDetector;
            this.log = loggerFactory(GetType());
            this.serviceManager = serviceManager;
            this.eocConfigDbDataProvider = eocConfigDbDataProvider;
            this.productCatalogProvider = productCatalogProvider;
            this.persistedProductCatalogProvider = persistedProductCatalogProvider;
            this.brandingVersionProvider = brandingVersionProvider;

            refreshService.Subscribe(this);
        }

        /// <summary>
        /// Called by the refresh service. Dropping the chain and its items forces
        /// PopulateInstallChain to rebuild from the next StartInstallation's items. The type
        /// argument is ignored.
        /// </summary>
        public void Reset(RefreshType type)
        {
            this.currentChainItem = null;
            this.installChain = null;
            this.installChainItems = null;
        }

        /// <summary>
        /// The refresh lock is held only for this call. Execute runs synchronously up to its first
        /// await under that lock, and later steps run after the lock is released.
        /// </summary>
        public Task StartInstallation(
            List<InstallChainItem> installChainElements,
            Action<Exception, ErrorReport> handler,
            List<InstallChainItem> packagesToUninstall = null)
        {
            using (refreshService.LockRefresh())
            {
                // The handler is replaced before the running-task check, so a call that returns an
                // existing task still changes the handler that task reports to.
                exceptionHandler = handler;
                lock (singleInstallLockObject)
                {
                    oipHandler.SendEvent(
                        OipStrings.InstallationManager,
                        $"Starting {installationSession.InstallationWorkflowType} installation",
                        true,
                        false);
                    SendInstallChainToOip(installChainElements);

                    // A completed or null task means no run is active. An active one is returned
                    // as is, and the new items and uninstall list are ignored.
                    if (runningTask != null && !runningTask.IsCompleted)
                    {
                        log.Debug("install executor already running");
                        return runningTask;
                    }

                    installChainItems = installChainElements;
                    legacyPackagesToUninstall = packagesToUninstall;
                    connectivityService.SetHideInternetWarning(false);
                    // If Execute finishes without awaiting, for example when the legacy uninstall
                    // fails, its finally block clears runningTask before this assignment. The
                    // stored task is then already complete, so the next call starts a new run.
                    runningTask = Execute();
                    return runningTask;
                }
            }
        }

        /// <summary>
        /// Only raises the flag. The current executor runs until its message stream ends, and the
        /// loop then exits through the stopped path.
        /// </summary>
        public void AbortInstallation()
        {
            stopInstallation = true;
        }

        /// <summary>
        /// Looks the id up among all current processes. An unknown id, or a process that has
        /// exited, gives false.
        /// </summary>
        public bool IsInstallationRunning(int processId)
        {
            var process = Process.GetProcesses().FirstOrDefault(p => p.Id == processId);
            return process != null && !process.HasExited;
        }

        /// <summary>
        /// On success the order is: optional legacy uninstall, start notifications, chain build,
        /// executors in sequence, then wrap-up steps that run only if no executor stopped the run.
        /// An exception reports through OnError, flushes the queued reporter actions and rethrows,
        /// so the returned task faults.
        /// </summary>
        private async Task Execute()
        {
            try
            {
                // When a legacy platform is present, its data is backed up and it is uninstalled
                // before anything else. A failed uninstall ends the run quietly, with no reporter
                // events and no error.
                var isLegacyOrionPlatformInstalled = legacyModulesDetector.IsLegacyOrionPlatformInstalled(out var _);
                if (isLegacyOrionPlatformInstalled)
                {
                    configurationBackupHandler.BackupAllRequiredData();
                    if (!uninstallationManager.TryUninstall(
                        legacyPackagesToUninstall ?? new List<InstallChainItem>(), legacyOrion: true))
                    {
                        return;
                    }
                }

                log.Debug("starting installation process");

                var reporters = reporterProvider.GetReporters().ToArray();
                reporters.ForEach(reporter => reporter.PublishInstallationStarted());
                overallInstallationTimer.Start();
                baselineLogger.Start();
                baselineLogger.LogEvent("Installation - started");

                // Calls the handler with nulls before any work starts, so the caller gets a signal
                // that a new attempt has begun.
                exceptionHandler?.Invoke(null, null);
                downloaderControlSource.ResetForceFallback();
                reporters.ForEach(reporter => reporter.PublishInstallProgress(0, translator.Translate("Initializing installation")));

                // The legacy flag decides whether the HA registry executor is added to the chain.
                PopulateInstallChain(isLegacyOrionPlatformInstalled);

                // The catalog model may be null, which makes the product null. A loaded catalog
                // without an entry whose Id is exactly "Observability" also gives null, and the
                // calculator receives that null.
                ProductModel observabilityProduct = productCatalogProvider.GetProductCatalogModel()?.Catalog
                    .Where(x => x.Id.Equals("Observability"))
                    .FirstOrDefault();
                progressCalculator = new InstallationProgressCalculator(installChain, observabilityProduct, this.log);

                // The flag is reset only after PopulateInstallChain has read it, so a stop left
                // over from the previous run forces the chain to be rebuilt.
                stopInstallation = false;
                // Clears reporter actions queued by an earlier run. Actions queued through
                // SetActionForEach during this run are delivered only when Execute is called on
                // the stop or failure path.
                errorReporter.Reset();
                overallProgress = -1;

                var isDownloadAnnounced = false;
                foreach (var executor in installChain)
                {
                    currentChainItem = executor;
                    var messages = currentChainItem.Execute();

                    // Logs the download-finished event once, when the first executor that is not a
                    // DownloadExecutor has been started. Executors placed before the downloads
                    // also trigger it.
                    if (!isDownloadAnnounced && !(currentChainItem is DownloadExecutor))
                    {
                        isDownloadAnnounced = true;
                        baselineLogger.LogEvent("Installation - download finished");
                    }

                    // Subscribing before Connect ensures no message is missed. Awaiting the last
                    // element waits until the executor's stream completes. An error on the stream
                    // goes to OnError through the subscription, and the await also throws it into
                    // the catch below.
                    using (messages.Subscribe(OnNextMessage, OnError))
                    {
                        messages.Connect();
                        await messages.LastOrDefaultAsync();
                    }

                    // Any handler that set the flag during this executor ends the run here. Logs
                    // are copied and queued reporter actions are flushed, and none of the wrap-up
                    // steps below run.
                    if (stopInstallation)
                    {
                        log.Debug("installation process stopped. Exiting.");
                        CopySqlLogs();
                        errorReporter.Execute();
                        runningTask = null;
                        return;
                    }
                }

                // Wrap-up order: the wizard flag is set to false before the wizard runs at the
                // end, and connection and agent settings are restored before the service restart.
                TrySetCwIsNotRunnedIfMain();

                this.overallProgress = 100;

                ReportInstallerDB();

                CopySqlLogs();
                installationRecoveryDataWriter.RemoveData();
                configurationBackupHandler.RestoreConnectionString();
                configurationBackupHandler.RestoreWpmAgentId();
                configurationBackupHandler.RestoreWpmAgentSettings();

                // Reports completion at 100 percent using the progress value set above.
                reporters.ForEach(reporter => reporter.PublishInstallProgress(overallProgress, translator.Translate("Installation Completed")));
                TryRefreshSwaPcIfMain();
                baselineLogger.LogEvent("Installation - completed");
                overallInstallationTimer.Stop(
                    OipStrings.InstallationHeader,
                    string.Format(
                        OipStrings.OverallInstallationTime,
                        overallInstallationTimer.GetElapsedTime().TotalSeconds),
                    true);
                log.Debug("installation process finished");

                // The setup info logger is initialized only here, on the success path, just before
                // it logs and writes its file.
                this.setupInfoLogger.Initialize();
                this.setupInfoLogger.Log();
                this.setupInfoLogger.WriteCurrentSetupToCsvFile();
                this.SaveRegformInfo();
                this.SaveEvaluationInformationToFile();
                this.SaveLicensedProductsToRegistry();
                this.SaveBrandingVersionToRegistry();
                this.SaveEocInstallStateToRegistry();
                this.SaveVirsecProductCodeToRegistry();

                // Blocks until the service restart completes or fails, and then runs or schedules
                // the wizard.
                this.TryRestartSwa();

                this.ScheduleOrRunConfigWizard();
                reporters.ForEach(reporter => reporter.PublishInstallationCompleted());
                baselineLogger.End();
            }
            catch (Exception exception)
            {
                // OnError queues reporter actions and stops the timer. Execute then delivers the
                // queued actions, and the rethrow faults the task returned to the caller.
                OnError(exception);
                errorReporter.Execute();
                throw;
            }
            finally
            {
                // Runs on every exit path, including the early returns, so a later
                // StartInstallation never sees this task as still running.
                runningTask = null;
            }
        }

        /// <summary>
        /// Only on a main poller: caches the loaded product catalog, then asks the service on this
        /// host to refresh after the installation. Any failure is logged as a warning and never
        /// fails the run.
        /// </summary>
        private void TryRefreshSwaPcIfMain()
        {
            try
            {
                if (installationSession.InstallationRole.ServerType == OrionServerType.MainPoller)
                {
                    if (this.productCatalogProvider.IsLoaded)
                    {
                        var productCatalog = productCatalogProvider.GetProductCatalogModel();
                        this.persistedProductCatalogProvider.CacheProductCatalog(productCatalog);
                        this.log.Debug($"Saved to cache product catalog version: {productCatalog.Version}");
                    }

                    using (var proxy = swAdminInternalProxy.CreateInstalledProductsProviderServiceProxy(hostConfiguration.HostName))
                    {
                        proxy.RefreshAfterInstallation();
                    }
                }
            }
            catch (Exception exception)
            {
                log.Warn("Exception occured during SWA product catalog refreshing.", exception);
            }
        }

        /// <summary>
        /// On a main poller, writes the string "False" as the wizard Completed value so that the
        /// wizard counts as not yet run. The step is skipped when the wizard is configured to be
        /// skipped, and registry errors are only logged.
        /// </summary>
        private void TrySetCwIsNotRunnedIfMain()
        {
            if (this.options.SkipConfigurationWizardRun)
            {
                return;
            }

            try
            {
                if (this.installationSession.InstallationRole.ServerType == OrionServerType.MainPoller)
                {
                    this.registryProvider.SetValue(
                        "ValteMex.Net\\SWNetPerfMon\\Wizard",
                        "Completed",
                        false.ToString(),
                        Microsoft.Win32.RegistryValueKind.String);
                }
            }
            catch (Exception exception)
            {
                this.log.Warn("Exception when setting ConfigurationWizardCompleted=false to registry.", exception);
            }
        }

        /// <summary>
        /// Log files are copied only for express installs, on both the success and the stopped
        /// paths.
        /// </summary>
        private void CopySqlLogs()
        {
            if (installationSession.InstallationWorkflowType == InstallationWorkflow.ExpressInstall)
            {
                directoryCopier.CopyLogFiles();
            }
        }

        /// <summary>
        /// The status update is best effort. A failure is logged and the installation still counts
        /// as finished.
        /// </summary>
        private void ReportInstallerDB()
        {
            try
            {
                this.installerDBWebApiClient.UpdateInstallationStatus();
            }
            catch (Exception exception)
            {
                log.Error("Exception occured during reporting to Installer DB: ", exception);
            }
        }

        /// <summary>
        /// Both stream errors and exceptions caught in Execute come here. Reporter actions are
        /// queued and the error is logged only when the run has not already been stopped, so a
        /// later error after an abort or earlier failure adds no second reporter error. The handler
        /// is always invoked, the flag is always set, and the timer is stopped as failed.
        /// </summary>
        private void OnError(Exception exception)
        {
            var report = ProcessSpecificErrors(exception);

            if (!this.stopInstallation)
            {
                errorReporter.SetActionForEach(reporterProvider.GetReporters(), reporter => reporter.PublishGenericError(report));
                log.Error($"Exception occured during Executor operation: ", exception);
            }
            exceptionHandler?.Invoke(exception, report);
            stopInstallation = true;
            overallInstallationTimer.Stop(
                OipStrings.InstallationHeader,
                string.Format(OipStrings.InstallationFailed, overallInstallationTimer.GetElapsedTime().TotalSeconds),
                false);
        }

        /// <summary>
        /// Builds the report text. Installer exceptions with error code 1612 get a message and
        /// suggestion about missing installation source files for the current product. Other
        /// exceptions get the product name, the log file location and the host name when an
        /// executor item is known, and only the exception otherwise.
        /// </summary>
        private ErrorReport ProcessSpecificErrors(Exception exception)
        {
            var msiException = exception as Microsoft.Deployment.WindowsInstaller.InstallerException;
            if (msiException != null && msiException.ErrorCode == 1612)
            {
                var errorReport = new ErrorReport(exception)
                {
                    ErrorMessage = currentChainItem.Item.ProductName + " - " + exception.Message + " " +
                                   translator.Translate("Some installation source files are missing."),
                    Suggestion = translator.Translate("Download the Microsoft Program Install and Uninstall troubleshooter tool from") +
                                 " https://support.microsoft.com/en-us/help/17588 " +
                                 translator.Translate("and apply it to the following programs:") +
                                 " " + currentChainItem.Item.ProductName + "."
                };
                return errorReport;
            }

            var errorReportGeneric = new ErrorReport(exception);
            if (currentChainItem?.Item != null)
            {
                var logLocation = this.log.GetLogFileLocation(Constants.AdministrationClient_RollingLogFileAppender);
                var productName = currentChainItem.Item.ProductName;
                errorReportGeneric.ErrorMessage = $"{productName} - {exception.Message} " +
                                           $"{translator.Translate($"Check {productName} log file for more details.")} " +
                                           $"{translator.Translate($"Server {hostConfiguration.HostName}. Log file location: {logLocation}")}";
            }

            return errorReportGeneric;
        }

        /// <summary>
        /// Routes each executor message by type. Types not listed here are ignored.
        /// </summary>
        private void OnNextMessage(InstallExecutorMessage messageEvent)
        {
            switch (messageEvent.EventType)
            {
                case InstallExecutorEventType.Error:
                    HandleError(messageEvent);
                    break;

                case InstallExecutorEventType.Progress:
                    OnProgress(messageEvent);
                    break;

                case InstallExecutorEventType.Abort:
                    OnAbort(messageEvent);
                    break;

                case InstallExecutorEventType.FilesInUse:
                    OnFileInUse(messageEvent);
                    break;
            }
        }

        /// <summary>
        /// Reporters are queued to receive the files-in-use list only when it is non-empty. The run
        /// is stopped in every case, even when the argument is not FilesInUseEventArgs.
        /// </summary>
        private void OnFileInUse(InstallExecutorMessage fileInUseEvent)
        {
            var arg = fileInUseEvent.Arguments["filesinuse"];
            var eventArgs = arg as FilesInUseEventArgs;
            if (eventArgs?.FilesInUse != null && eventArgs.FilesInUse.Any())
            {
                errorReporter.SetActionForEach(reporterProvider.GetReporters(), reporter => reporter.PublishFileInUseError(eventArgs.FilesInUse));
            }

            this.stopInstallation = true;
        }

        private void OnProgress(InstallExecutorMessage progressEvent)
        {
            if (progressEvent.EventType != InstallExecutorEventType.Progress)
            {
                return;
            }

            // The step percentage is mapped to an overall value by the calculator. Taking the
            // maximum keeps the reported value from going down: with 40 already reported and a
            // computed 35, 40 is published again.
            var stepProgress = (int)progressEvent.Arguments["progress"];
            var newProgress = Math.Max(CalculateOverallProgress(stepProgress), this.overallProgress);
            overallProgress = newProgress;

            this.reporterProvider.GetReporters().ForEach(reporter => reporter.PublishInstallProgress(newProgress, progressEvent.Message));
        }

        /// <summary>
        /// Queues a cancellation notice rather than a generic error and marks the timer as aborted.
        /// The stop flag makes the loop exit after this executor.
        /// </summary>
        private void OnAbort(InstallExecutorMessage abortEvent)
        {
            log.DebugFormat($"installer {abortEvent.ExecutorType} aborted installation");
            stopInstallation = true;
            errorReporter.SetActionForEach(reporterProvider.GetReporters(), reporter => reporter.PublishInstallationCancelled());
            overallInstallationTimer.Stop(
                OipStrings.InstallationHeader,
                string.Format(OipStrings.InstallationAborted, overallInstallationTimer.GetElapsedTime().TotalSeconds),
                false);
        }

        /// <summary>
        /// Download errors are reported with the file name and the scalability engine flag, and the
        /// handler then gets a null report. Errors from any other executor are wrapped in a generic
        /// report. The message is turned into a new Exception for the handler, and the run is
        /// stopped.
        /// </summary>
        private void HandleError(InstallExecutorMessage errorEvent)
        {
            var reporters = reporterProvider.GetReporters().ToArray();
            ErrorReport report = null;
            log.DebugFormat($"error message received from {errorEvent.ExecutorType}");
            if (errorEvent.ExecutorType == InstallExecutorType.Downloader)
            {
                errorReporter.SetActionForEach(reporters,
                    reporter =>
                    reporter.PublishDownloadError(errorEvent.Arguments["filename"].ToString(), errorEvent.Message, installationSession.InstallationRole.IsScalabilityEngine));
            }
            else
            {
                report = new ErrorReport { ErrorMessage = errorEvent.Message };
                errorReporter.SetActionForEach(reporters, reporter => reporter.PublishGenericError(report));
            }

            exceptionHandler?.Invoke(new Exception(errorEvent.Message), report);
            stopInstallation = true;
        }

        /// <summary>
        /// An existing chain is reused unless the last run ended stopped. After a successful run,
        /// the same executors are run again unless Reset has cleared the chain.
        /// </summary>
        private void PopulateInstallChain(bool isUpgradeFromLegacy)
        {
            if (installChain != null && !stopInstallation)
            {
                return;
            }

            LogInstallChain(installChainItems);
            var filteredInstallChain = installChainFilter.Filter(installChainItems).ToArray();
            // The availability checker gets the filtered items before any executor is created.
            availabilityChecker.SetInstallerSources(filteredInstallChain);

            // Each fixed step is built as a one-element array so all steps can be joined in the
            // Concat sequence below.
            IExecutor[] serverCertificateUpgradeExecutor = { executorFactory.CreateServerCertificateUpgradeExecutor() };
            var downloadExecutors = GetDownloadExecutors(filteredInstallChain);
            IExecutor[] stopServiceManagerExecutor = { executorFactory.CreateServiceManagerExecutor(ServiceOperation.Stop) };
            IExecutor[] serviceCleanupExecutor = { executorFactory.CreateServiceCleanupExecutor() };
            IExecutor[] swAppKillerExecutor = { executorFactory.CreateSwAppProcessKillerExecutor() };
            var eventLogServiceRestartExecutor = executorFactory.CreateEventLogServiceRestartExecutor();
            var sbomFilesCopyExecutors = GetSbomFilesCopyExecutors(filteredInstallChain);
            var virsecVspStopExecutor = GetVspStopExecutor(filteredInstallChain);
            var virsecVspStartExecutor = GetVspStartExecutor(filteredInstallChain);
            var installers = GetInstallExecutors(filteredInstallChain).ToList();

            // Records the Opkg install executors before the event log restart executor is
            // appended.
            FindOrionPackagesInstallers(installers);

            // The event log restart is appended to the install executors, and the two moves below
            // then place it before the two named installers. For example, [A, M, B, V] plus E
            // becomes [A, B, E, M, V], where M and V are the two names given.
            installers.Add(eventLogServiceRestartExecutor);

            MoveInstallerToTheEnd(installers, "OrionInstaller.msi");

            MoveInstallerToTheEnd(installers, "Virsec");

            // Uses the unfiltered items, so a beta update that the filter removed still adds the
            // beta file executor.
            IExecutor[] betaFileExecutor =
                installChainItems.Any(
                    x => x.Type == PackageType.Update &&
                         x.Stage == ProductStage.Beta)
                    ? new IExecutor[] { executorFactory.CreateBetaFileExecutor() }
                    : new IExecutor[0];

            IExecutor[] installersFolderCleanUpExecutor = { executorFactory.CreateInstallersFolderCleanUpExecutor(installChainItems) };

            // Fixed order: certificate upgrade, downloads, service stop, service cleanup, process
            // kill, recovery data, optional HA registry, VSP stop, installers, SBOM copies, VSP
            // start, beta file, feature persistence, installer folder cleanup. Nulls from any
            // factory are dropped here.
            this.installChain = serverCertificateUpgradeExecutor
                .Concat(downloadExecutors)
                .Concat(stopServiceManagerExecutor)
                .Concat(serviceCleanupExecutor)
                .Concat(swAppKillerExecutor)
                .Concat(CreateRecoveryDataWriterExecutor())
                .Concat(CreateHaExecutorIfNeeded(isUpgradeFromLegacy))
                .Concat(virsecVspStopExecutor)
                .Concat(installers)
                .Concat(sbomFilesCopyExecutors)
                .Concat(virsecVspStartExecutor)
                .Concat(betaFileExecutor)
                .Concat(CreateInstalledFeaturePersistenceExecutor())
                .Concat(installersFolderCleanUpExecutor)
                .Where(executor => executor != null)
                .ToArray();

            LogExecutorsChain(installChain);

            log.Info($"Installation type: {installationSession.InstallationWorkflowType}");
        }

        /// <summary>
        /// Null executors and items are skipped through the null-conditional checks. Each Opkg
        /// executor becomes a name, version and installer reference.
        /// </summary>
        private void FindOrionPackagesInstallers(IEnumerable<IExecutor> installers)
        {
            this.orionPackagesInstallers = installers.Where(i => i?.Item?.ResourceType == ResourceType.Opkg).Select(i => new OrionPackageReference(i.Item.ProductName, i.Item.ProductVersion, i.Item.InstallerName)).ToList();
        }

        /// <summary>
        /// Items already installed are skipped before condition filtering. The result can contain
        /// nulls, which PopulateInstallChain removes.
        /// </summary>
        private IEnumerable<IExecutor> GetInstallExecutors(IEnumerable<InstallChainItem> items)
        {
            return installerConditionEvaluator
                .Filter(items.Where(x => !x.IsInstalled))
                .Select(CreateInstallExecutorOrNull);
        }

        private IExecutor[] CreateRecoveryDataWriterExecutor()
        {
            return new IExecutor[] { executorFactory.CreateRecoveryDataWriterExecutor(installChainItems) };
        }

        /// <summary>
        /// The HA registry step is added only for an upgrade from the legacy platform or for a
        /// fresh installation.
        /// </summary>
        private IExecutor[] CreateHaExecutorIfNeeded(bool isUpgradeFromLegacy)
        {
            if (!isUpgradeFromLegacy && !installationSession.IsFreshInstallation())
            {
                return new IExecutor[0];
            }

            return new IExecutor[] { executorFactory.CreateHaRegistryExecutor() };
        }

        private IExecutor[] CreateInstalledFeaturePersistenceExecutor()
        {
            return new IExecutor[] { executorFactory.CreateInstalledFeaturesPersistenceExecutor() };
        }

        /// <summary>
        /// Only items with an automatic update available get a download executor, and factory nulls
        /// are removed.
        /// </summary>
        private IEnumerable<IExecutor> GetDownloadExecutors(IEnumerable<InstallChainItem> filteredInstallChain)
        {
            return filteredInstallChain
                .Where(x => x.IsAutomaticUpdateAvailable)
                .Select(item => executorFactory.CreateDownloadExecutorOrNull(item))
                .WhereNotNull()
                .ToArrayIfNeeded();
        }

        /// <summary>
        /// Items with an empty or null installer name are dropped before the prefix test, so
        /// StartsWith is never called on null.
        /// </summary>
        private IEnumerable<IExecutor> GetSbomFilesCopyExecutors(IEnumerable<InstallChainItem> filteredInstallChain)
        {
            return filteredInstallChain
                .Where(x => !string.IsNullOrEmpty(x.InstallerName))
                .Where(x => x.InstallerName.StartsWith(SbomCopyExecutor.SbomFilesPrefix))
                .Select(item => executorFactory.CreateSbomCopyExecutor(item))
                .ToArrayIfNeeded();
        }

        /// <summary>
        /// The stop and start steps are both controlled by the same membership test, so either both
        /// are in the chain or neither is.
        /// </summary>
        private IExecutor[] GetVspStopExecutor(IEnumerable<InstallChainItem> filteredInstallChain)
        {
            if (!IsVirsecPartOfInstallChain(filteredInstallChain))
            {
                return Array.Empty<IExecutor>();
            }
            IExecutor[] vspStopExecutor = { executorFactory.CreateVspStopExecutor() };
                return vspStopExecutor;
        }

        private IExecutor[] GetVspStartExecutor(IEnumerable<InstallChainItem> filteredInstallChain)
        {
            if (!IsVirsecPartOfInstallChain(filteredInstallChain))
            {
                return Array.Empty<IExecutor>();
            }
            IExecutor[] vspStartExecutor = { executorFactory.CreateVspStartExecutor() };
            return vspStartExecutor;
        }

        private bool IsVirsecPartOfInstallChain(IEnumerable<InstallChainItem> filteredInstallChain)
        {
            // Exact, case-sensitive match on the installer name, unlike the case-insensitive
            // substring search in SaveVirsecProductCodeToRegistry.
            return filteredInstallChain.Any(x => x.InstallerName == "Virsec");
        }

        private void LogExecutorsChain(IExecutor[] executors)
        {
            var concatedExecutorsDescription = string.Join(Environment.NewLine,
                executors.Select(ExtractStringDescription).Where(x => !string.IsNullOrEmpty(x)).ToArrayIfNeeded());
            log.Debug($"All executors before start: {Environment.NewLine}{concatedExecutorsDescription}");
        }

        /// <summary>
        /// Produces "TypeName." for executors without an item and "TypeName. InstallerName: name."
        /// for those with one.
        /// </summary>
        private string ExtractStringDescription(IExecutor executor)
        {
            var typeString = $"{executor.GetType().Name}.";
            var installerNameString = (executor.Item != null) ? $" InstallerName: {executor.Item.InstallerName}." : "";
            return $"{typeString}{installerNameString}";
        }

        /// <summary>
        /// Logs the unfiltered names so the log can be compared with the executor list logged after
        /// filtering.
        /// </summary>
        private void LogInstallChain(IEnumerable<InstallChainItem> chain)
        {
            var concatedChainItemsString = string.Join(", ", chain.Select(chainItem => chainItem.InstallerName).ToArrayIfNeeded());
            log.Debug($"Install chain before filtering: {concatedChainItemsString}");
        }

        private int CalculateOverallProgress(int stepProgress)
        {
            return progressCalculator.GetInstallationProgress(currentChainItem, stepProgress);
        }

        /// <summary>
        /// Virtual items produce an executor only when they are bundles. Source items produce null.
        /// An unknown resource type throws, which makes Execute fail while it builds the chain.
        /// </summary>
        private IExecutor CreateInstallExecutorOrNull(InstallChainItem item)
        {
            if (item.IsVirtual)
            {
                if (item.Type.IsBundle())
                {
                    return executorFactory.CreateBundleExecutor(item);
                }
                return null;
            }

            switch (item.ResourceType)
            {
                case ResourceType.Exe:
                    return executorFactory.CreateExecutableInstallerExecutor(item);

                case ResourceType.Msi:
                    return executorFactory.CreateMsiExecutor(item);

                case ResourceType.Msp:
                    return executorFactory.CreateMspExecutor(item);

                case ResourceType.Script:
                    return executorFactory.CreateScriptExecutor(item);
                case ResourceType.Opkg:
                    return executorFactory.CreateOpkgInstaller(item);
                case ResourceType.Source:
                    return null;

                default:
                    throw new UnsupportedInstallerTypeException($"Unsuported installer type: {item.ResourceType}; Product: {item.ProductName} v{item.ProductVersion}, Installer: {item.InstallerName}");
            }
        }

        /// <summary>
        /// Runs only on a main poller outside an active centralized upgrade session and with a
        /// non-empty DLUID option. Write failures are logged and do not fail the run.
        /// </summary>
        private void SaveEvaluationInformationToFile()
        {
            if (installationSession.InstallationRole.ServerType != OrionServerType.MainPoller ||
                centralizedUpgradeInfoProvider.IsSessionActive)
            {
                return;
            }

            var dluid = options.DLUID;

            if (string.IsNullOrEmpty(dluid))
            {
                return;
            }

            try
            {
                evaluationLeadInfoFileRepository.SetDLUID(dluid);
            }
            catch (Exception ex)
            {
                log.Error($"Error while writing evaluation information into file.", ex);
            }
        }

        private void SaveRegformInfo()
        {
            if (this.installationSession.InstallationRole.ServerType == OrionServerType.MainPoller)
            {
                this.evaluationLeadLoginPageHandler.StoreLeadInfoOption();
            }
        }

        /// <summary>
        /// Runs on every server role. The flag is true when either the option is set or the
        /// database reports an upgrade from EOC.
        /// </summary>
        private void SaveEocInstallStateToRegistry()
        {
            registryProvider.SetValue(
                "ValteMex\\Orion\\EOC",
                "IsEocEnabled",
                options.IsEoc || eocConfigDbDataProvider.IsUpgradeFromEoc(),
                Microsoft.Win32.RegistryValueKind.String);
        }

        /// <summary>
        /// Main poller only. It stores the licensed products value taken from the options.
        /// </summary>
        private void SaveLicensedProductsToRegistry()
        {
            if (installationSession.InstallationRole.ServerType != OrionServerType.MainPoller)
            {
                return;
            }

            this.registryProvider.SetValue(
                "ValteMex\\Installer",
                "InstalledLicensedProducts",
                options.LicensedProductsFromFileName,
                Microsoft.Win32.RegistryValueKind.String);
        }

        private void SaveVirsecProductCodeToRegistry()
        {
            if (!options.IsVirsecEnabled)
            {
                log.Info("Virsec is not enabled. Store ProductCode to registry skipped.");
                return;
            }
            // The search runs over the unfiltered chain items. An item with a null InstallerName
            // is skipped.
            var vspChainItem = installChainItems.FirstOrDefault(x => x.InstallerName?.IndexOf("Virsec", StringComparison.InvariantCultureIgnoreCase) > -1);

            if (vspChainItem == null)
            {
                log.Warn("Virsec chain item not found. Store ProductCode to registry skipped.");
                return;
            }

            // The product code from the item is wrapped in braces before it is stored.
            string productCode = "{" + vspChainItem.InstallerProductCode + "}";
            log.Info($"Setting Virsec ProductCode to registry: {productCode}");
            registryProvider.SetValue(
                "ValteMex\\Installer",
                "VirsecProductCode",
                productCode,
                Microsoft.Win32.RegistryValueKind.String);
        }

        /// <summary>
        /// Runs on every server role, with no guard around the provider call.
        /// </summary>
        private void SaveBrandingVersionToRegistry()
        {
            var brandingVersion = brandingVersionProvider.GetBrandingVersion();

            registryProvider.SetValue(
                "ValteMex\\Installer",
                "InstalledBrandingVersion",
                brandingVersion,
                Microsoft.Win32.RegistryValueKind.String);
        }

        /// <summary>
        /// Skipped when this host takes part in a centralized upgrade session. Otherwise it blocks
        /// until the restart finishes. Task.WaitAll wraps a failure in an AggregateException, so
        /// the logged text is that wrapper's message, and the error does not fail the run.
        /// </summary>
        private void TryRestartSwa()
        {
            if (this.centralizedUpgradeInfoProvider.IsServerParticipateInCentralizedUpgradeSession(this.hostConfiguration.HostName))
            {
                this.log.Debug($"{this.hostConfiguration.HostName} updated with Centralized Upgrade. {ServiceNames.SWAServiceName} restart not needed.");
                return;
            }

            try
            {
                this.log.Debug($"Trying to restart {ServiceNames.SWAServiceName} service");
                var restartTask = this.serviceManager.DoAsync(ServiceOperation.Restart, ServiceNames.SWAServiceName);
                Task.WaitAll(restartTask);
                this.log.Debug($"{ServiceNames.SWAServiceName} restart completed with result: {restartTask.Result?.Result}");
            }
            catch (Exception e)
            {
                this.log.Error($"Error when restarting {ServiceNames.SWAServiceName}: {e.Message}");
            }
        }

        /// <summary>
        /// Skipped by the same option that skips the registry flag. When a reboot is required the
        /// wizard is only scheduled. Otherwise it runs synchronously before the completed event is
        /// published, and the baseline event is logged only in that case.
        /// </summary>
        private void ScheduleOrRunConfigWizard()
        {
            if (this.options.SkipConfigurationWizardRun)
            {
                return;
            }

            if (installationSession.RebootRequired)
            {
                log.Info("Installation finished and reboot is required. Scheduling ConfigurationWizard to run after reboot.");
                this.configWizardRunner.ScheduleRun();
            }
            else
            {
                log.Info("Installation finished. Attempting to run ConfigurationWizard.");
                this.configWizardRunner.Run();
                baselineLogger.LogEvent("Configuration Wizard");
            }
        }

        /// <summary>
        /// Sends the chain only once per instance. Later calls send nothing, even when they pass
        /// different items.
        /// </summary>
        private void SendInstallChainToOip(List<InstallChainItem> installChainElements)
        {
            if (!installationRetried)
            {
                installationRetried = true;
                oipHandler.SendEvent(OipStrings.InstallationManager, $"Calculated install chain:", true, false);
                foreach (var chainElement in installChainElements)
                {
                    var message =
                        $"Installing {chainElement.ProductName} in version {chainElement.ProductVersion} (source: {chainElement.InstallerSource})";
                    oipHandler.SendEvent(OipStrings.InstallationManager, message, true, false);
                }
            }
        }

        /// <summary>
        /// Compares names ignoring case and moves only the first match. Null executors or items do
        /// not match, and a name that is not found leaves the list unchanged.
        /// </summary>
        private void MoveInstallerToTheEnd(List<IExecutor> installers, string installerName)
        {
            var index = installers.FindIndex(i => installerName.EqualsIgnoreCase(i?.Item?.InstallerName));
            if (index == -1)
            {
                return;
            }

            var mscrtCPlusPlusExecutor = installers[index];
            installers.RemoveAt(index);
            installers.Add(mscrtCPlusPlusExecutor);
        }
    }
}
