/*
 * Uninstalls products by building a chain of executors and running them in order, and reports
 * progress, failures and reboot needs to every reporter as it goes. The product list comes from
 * the caller, or from the chain-items provider when the caller passes null, and only Product-type
 * items are kept. In legacy Orion mode a surplus TFTP server install may be removed first, with a
 * file backup and restore around it. The main chain runs first, then a data-leftover cleaner, then
 * a registry-leftover cleaner, with failure and reboot checks in between. OnNextMessage is the
 * single sink for executor messages, and it fills the per-run failure flag and error text read by
 * the later checks.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.InstallExecutor.Executors.Uninstall;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils;
using ValteMex.Administration.WindowsServices;
using ValteMex.OrionImprovement.Client;
using ValteMex.ReleaseManagement.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.ServiceProcess;
using System.Text;
using System.Threading.Tasks;
using IValteMexDirectory = SystemInterface.IO.IDirectory;
using IValteMexEnvironment = SystemInterface.IEnvironment;

namespace ValteMex.Administration.InstallExecutor
{
    public class UninstallationManager : IUninstallationManager
    {
        /// <summary>
        /// Reset at the start of every run and set by OnNextMessage once any executor emits an
        /// Error message; it stays true for the rest of that run.
        /// </summary>
        private readonly IExecutorFactory executorFactory;
        private readonly IInstallationSession installationSession;
        private readonly IOptions options;
        private readonly IRebootHelper rebootHelper;
        private readonly ValteMex.Administration.Contract.Logger.ILogger logger;
        private readonly IOipHandler oipHandler;
        private readonly IOipTimer oipTimer;
        private readonly IOrionServerTypeDetector orionServerTypeDetector;
        private readonly IUninstallChainItemsProvider uninstallChainItemsProvider;
        private readonly ITranslator translator;
        private readonly IValteMexEnvironment environment;
        private readonly IValteMexDirectory directory;
        private readonly IFileHelper fileHelper;
        private readonly IServiceManager serviceManager;
        private bool isUninstallationFailed;
        private IInstallationReporter[] reporters;
        /// <summary>
        /// Collects the text of every Error message in the current run, one per line, and is sent
        /// to the UI as one error report.
        /// </summary>
        private StringBuilder lastExecutorErrorMessages = new StringBuilder();

        public UninstallationManager(IExecutorFactory executorFactory, IInstallationSession installationSession, IOptions options, IRebootHelper rebootHelper, ValteMex.Administration.Contract.Logger.ILoggerFactory loggerFactory, IOipHandler oipHandler, IOipTimer oipTimer, IOrionServerTypeDetector orionServerTypeDetector, IInstallationReporterProvider reporterProvider, IUninstallChainItemsProvider uninstallChainItemsProvider, ITranslator translator, IValteMexEnvironment environment,
            IValteMexDirectory directory, IFileHelper fileHelper, IServiceManager serviceManager)
        {
            Require.NotNull(executorFactory, nameof(executorFactory));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(options, nameof(options));
            Require.NotNull(rebootHelper, nameof(rebootHelper));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(oipTimer, nameof(oipTimer));
            Require.NotNull(orionServerTypeDetector, nameof(orionServerTypeDetector));
            Require.NotNull(reporterProvider, nameof(reporterProvider));
            Require.NotNull(uninstallChainItemsProvider, nameof(uninstallChainItemsProvider));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(environment, nameof(environment));
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(fileHelper, nameof(fileHelper));
            Require.NotNull(serviceManager, nameof(serviceManager));

            this.executorFactory = executorFactory;
            this.installationSession = installationSession;
            this.options = options;
            this.rebootHelper = rebootHelper;
            logger = loggerFactory.Create(this);
            this.oipHandler = oipHandler;
            this.oipTimer = oipTimer;
            this.orionServerTypeDetector = orionServerTypeDetector;
            this.uninstallChainItemsProvider = uninstallChainItemsProvider;
            this.translator = translator;
            this.environment = environment;
            this.directory = directory;
            this.fileHelper = fileHelper;
            this.serviceManager = serviceManager;
            // The reporters are read once here, so reporters the provider would add later are not
            // seen by this instance.
            this.reporters = reporterProvider.GetReporters().ToArray();
        }

        /// <summary>
        /// Passing null makes the provider supply the chain items, and the success result is thrown
        /// away.
        /// </summary>
        public void Uninstall(bool legacyOrion = false)
        {
            TryUninstallInternal(null, legacyOrion);
        }

        public bool TryUninstall(IEnumerable<InstallChainItem> uninstallChainItems, bool legacyOrion)
        {
            Require.NotNull(uninstallChainItems, nameof(uninstallChainItems));
            return TryUninstallInternal(uninstallChainItems, legacyOrion);
        }

        /// <summary>
        /// Progress goes 0, then up to 80 across the main chain, then 80 for data cleanup, 90 for
        /// registry cleanup and 100 at the end. Returns false when nothing was found to uninstall,
        /// when the TFTP step failed, when a reboot is needed, or on a reported failure.
        /// </summary>
        private bool TryUninstallInternal(IEnumerable<InstallChainItem> uninstallChainItems, bool legacyOrion)
        {
            this.isUninstallationFailed = false;
            this.lastExecutorErrorMessages.Clear();

            StartTimer();
            logger.Info("Uninstall initiated");
            reporters.ForEach(reporter => reporter.PublishUninstallationProgress(0, translator.Translate("Uninstall initiated")));

            // This is a deferred query, so it is evaluated again on each enumeration. Distinct
            // depends on how InstallChainItem defines equality.
            var uninstallItems = (uninstallChainItems ?? uninstallChainItemsProvider.GetUninstallChainItems(legacyOrion))
                .Where(i => i.ResourceType == ResourceType.Product)
                .Distinct();

            // An empty product list aborts the run only in plain uninstall mode. ForcedUninstall,
            // or running without the Uninstall option, goes on with the framework and cleanup
            // executors anyway.
            if (!options.ForcedUninstall && options.Uninstall && !uninstallItems.Any())
            {
                var stopUninstallMessage = "Products to uninstall were not found. Uninstall aborted";
                var forceFlagMessage = "Use /force flag, If you want to perform the cleanup anyway";

                logger.Debug(stopUninstallMessage);
                reporters.ForEach(reporter => reporter.PublishUninstallationProgress(99, translator.Translate(stopUninstallMessage)));
                reporters.ForEach(reporter => reporter.PublishUninstallationProgress(100, translator.Translate(forceFlagMessage)));

                return false;
            }

            if (legacyOrion)
            {
                uninstallItems = UninstallTFTPServerIfNeeded(uninstallItems);
                if (CheckIfUnInstallationFailed(legacyOrion))
                {
                    logger.Debug("TFTP Server uninstallation failed");
                    return false;
                }
            }


            var executors = CreateExecutors(uninstallItems);

            RunExecutors(executors);
            // A pending reboot ends the run before leftover cleanup. Only in Uninstall mode is the
            // machine restarted at once, and otherwise the reporters are only told.
            if (installationSession.RebootRequired)
            {
                reporters.ForEach(reporter => reporter.PublishRebootRequired());

                if (options.Uninstall)
                {
                    rebootHelper.RebootComputer();
                }

                return false;
            }

            // Executor errors stop the run here only in legacy Orion mode without the Uninstall
            // option. In other cases they only change the final message to the partial-success
            // text.
            if (CheckIfUnInstallationFailed(legacyOrion))
                return false;

            reporters.ForEach(reporter => reporter.PublishUninstallationProgress(80, translator.Translate("Cleanup data left-overs")));
            RunDataLeftoverExecutor(legacyOrion);

            if (CheckIfUnInstallationFailed(legacyOrion))
                return false;

            // The message is fixed before registry cleanup, so errors raised by the registry
            // cleaner do not change it or the success flag sent by StopTimer.
            var logMessage = isUninstallationFailed ? "Uninstall completed, not every step of uninstallation finished successfully." : "Uninstall completed successfully.";

            StopTimer(logMessage);
            reporters.ForEach(reporter => reporter.PublishUninstallationProgress(90, translator.Translate("Cleanup registry")));
            RunRegistryLeftoverExecutor(legacyOrion);
            logger.Info(logMessage);
            reporters.ForEach(reporter => reporter.PublishUninstallationProgress(100, translator.Translate(logMessage)));

            return true;
        }

        /// <summary>
        /// Acts only when more than one TFTP server product is listed. It removes the first item
        /// after sorting by ProductVersion and leaves the rest in the returned sequence for the
        /// main chain.
        /// </summary>
        private IEnumerable<InstallChainItem> UninstallTFTPServerIfNeeded(IEnumerable<InstallChainItem> uninstallItems)
        {
            var tftpServerItems = uninstallItems
                .Where(x => !x.ProductId.IsNullOrEmpty() && x.ProductId.StartsWith("TFTPSERVERINSTALLER", StringComparison.InvariantCultureIgnoreCase))
                .OrderBy(x => x.ProductVersion)
                .ToList();

            if (tftpServerItems.Count > 1)
            {
                logger.Debug("Detected some TFTPServer installations:");
                tftpServerItems.ForEach(x => logger.Debug($"{x.ProductId}:{x.ProductVersion} productCode={x.InstallerProductCode}"));
                var tempDir = environment.GetEnvironmentVariable("TEMP");
                // The backup goes to %TEMP% plus the ValteMex directory name plus the TFTP
                // directory name when that ValteMex temp folder exists. Otherwise it goes straight
                // under %TEMP%.
                var valteMexTempDir = System.IO.Path.Combine(tempDir, Constants.ValteMexDirectoryName);
                var valteMexDir = fileHelper.GetValteMexDir();
                var tftpPathOld = System.IO.Path.Combine(valteMexDir, Constants.TFTPServerDirectoryName);
                var tftpPathNew = directory.Exists(valteMexTempDir)
                    ? System.IO.Path.Combine(valteMexTempDir, Constants.TFTPServerDirectoryName)
                    : System.IO.Path.Combine(tempDir, Constants.TFTPServerDirectoryName);
                logger.Debug($@"Doing TFTP Server backup from: {tftpPathOld} to: {tftpPathNew}");
                fileHelper.CopyDirectory(tftpPathOld, tftpPathNew);
                // This stays null if DoAsync throws before returning a task, and the finally block
                // then treats the stop as failed.
                Task<ServiceOperationResult> taskStop = null;
                try
                {
                    logger.Debug("Stopping service before uninstall");
                    taskStop = serviceManager.DoAsync(ServiceOperation.Stop, ServiceNames.TFTPServerServiceName);
                    Task.WaitAll(taskStop);
                }
                catch (Exception ex)
                {
                    logger.Error($"Stop operation failed with error {ex.Message}");
                }
                finally
                {
                    // Result is only read when the task ran to completion. A faulted or
                    // cancelled task is treated as a failed stop.
                    var serviceStopResult = taskStop != null && taskStop.Status == TaskStatus.RanToCompletion ? taskStop.Result : null;
                    // A stop failure is only logged as a warning, and the MSI uninstall still goes
                    // ahead.
                    if (serviceStopResult == null ||
                        (serviceStopResult != null && serviceStopResult.Result != ServiceOperationResult.ResultType.Success))
                    {
                        logger.Warn($"Unable to stop: {ServiceNames.TFTPServerServiceName}. Trying uninstall without stop.");
                    }
                }

                var lastTFTPServerItem = tftpServerItems.First();
                var executor = executorFactory.CreateMsiUninstallExecutor(lastTFTPServerItem);
                var executorMessageObservable = executor.Execute();

                // The subscription is made before Connect so that no early messages are missed.
                // Waiting on LastOrDefaultAsync blocks until the executor's stream completes.
                using (executorMessageObservable.Subscribe(OnNextMessage))
                {
                    executorMessageObservable.Connect();
                    executorMessageObservable.LastOrDefaultAsync().Wait();
                }

                logger.Debug($"Restore TFTP Server from backup");
                // The restore copies the backup over the original folder and then deletes the
                // backup.
                fileHelper.CopyDirectory(tftpPathNew, tftpPathOld);
                fileHelper.DeleteDirectoryRecursively(tftpPathNew);
                // Except takes out the item just uninstalled so that the main chain does not
                // uninstall it again.
                return uninstallItems.Except(new List<InstallChainItem>() { lastTFTPServerItem });
            }

            return uninstallItems;
        }

        /// <summary>
        /// Reports the gathered error text only when the run failed, legacy Orion mode is on and
        /// Uninstall is off. In every other case it returns false, even after errors.
        /// </summary>
        private bool CheckIfUnInstallationFailed(bool legacyOrion)
        {
            if (isUninstallationFailed && legacyOrion && !options.Uninstall)
            {
                logger.Error($"Report error to UI: {lastExecutorErrorMessages}");
                reporters.ForEach(reporter => reporter.PublishUninstallationFailed(new ErrorReport() { ErrorMessage = lastExecutorErrorMessages.ToString() }));
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Executors run one at a time, and each blocks until its message stream completes. The
        /// count is always at least one at the shown call sites.
        /// </summary>
        private void RunExecutors(IEnumerable<IExecutor> executors)
        {
            double progressToMaintain = 80;
            // Progress is advanced before each executor runs, so with 5 executors the reports are
            // 16, 32, 48, 64 and 80. A single-executor call reports 80 wherever it is used.
            double progressPerExecutor = progressToMaintain / executors.Count();
            double overralProgress = 0;
            foreach (var executor in executors)
            {
                var executorMessageObservable = executor.Execute();
                overralProgress += progressPerExecutor;
                reporters.ForEach(reporter => reporter.PublishUninstallationProgress((int)overralProgress, translator.Translate("Uninstalling legacy modules and their dependencies")));

                // Subscribing before Connect keeps every message from the connectable stream, and
                // the using block unsubscribes once the stream has finished.
                using (executorMessageObservable.Subscribe(OnNextMessage))
                {
                    executorMessageObservable.Connect();
                    executorMessageObservable.LastOrDefaultAsync().Wait();
                }
            }
        }

        private void OnNextMessage(InstallExecutorMessage message)
        {
            var isError = message.EventType == InstallExecutorEventType.Error;
            // The OR keeps the flag true once set, so a later non-error message cannot clear an
            // earlier failure.
            isUninstallationFailed |= isError;
            if (isError)
            {
                lastExecutorErrorMessages.AppendLine(message.Message);
            }
        }

        private void StartTimer()
        {
            oipTimer.Start();
            this.oipHandler.SendEvent(OipStrings.UninstallationHeader,
                $"Uninstallation started on '{this.orionServerTypeDetector.GetOrionServerType().ServerType}' server type.");
        }

        private void StopTimer(string logMessage)
        {
            this.oipTimer.Stop(OipStrings.UninstallationHeader, $"Uninstallation finished in {this.oipTimer.GetElapsedTime().TotalSeconds} seconds.");
            this.oipHandler.SendEvent(OipStrings.UninstallationHeader, logMessage, success: !isUninstallationFailed);
        }

        /// <summary>
        /// The executors run in this order: service disabler, service stopper, process killer, DB
        /// cleanup, website uninstaller, one MSI uninstaller per product, and the Windows service
        /// uninstaller last. Every factory call happens here, before any executor runs.
        /// </summary>
        private IEnumerable<IExecutor> CreateExecutors(IEnumerable<InstallChainItem> uninstallItems)
        {
            // DB cleanup is part of the chain only in Uninstall mode, and WhereNotNull drops the
            // null otherwise.
            var dbCleanupExecutor = options.Uninstall
                ? executorFactory.CreateDbCleanupExecutor()
                : null;

            var serviceDisablerExecutor = executorFactory.CreateServiceDisablerExecutor();
            var serviceStopperExecutor = executorFactory.CreateServiceManagerExecutor(Contract.ServiceManager.ServiceOperation.Stop);
            var swAppProcessKiller = executorFactory.CreateSwAppProcessKillerExecutor();
            var websiteUninstaller = executorFactory.CreateWebsiteUninstallExecutor();

            var frameworkEditor = new IExecutor[] { serviceDisablerExecutor, serviceStopperExecutor, swAppProcessKiller, dbCleanupExecutor, websiteUninstaller };
            var uninstallChainItems = uninstallItems.Select(executorFactory.CreateMsiUninstallExecutor).ToArrayIfNeeded();

            var windowsServiceIntaller = executorFactory.CreateWindowsServiceUninstallExecutor();

            return frameworkEditor.WhereNotNull().Concat(uninstallChainItems).Concat(new[] { windowsServiceIntaller });
        }

        /// <summary>
        /// Wrapping the one cleaner in an array lets it reuse RunExecutors, so its errors reach the
        /// same failure flag and message text.
        /// </summary>
        private void RunDataLeftoverExecutor(bool legacyOrion)
        {
            var dataLeftoverExecutor = new IExecutor[] { executorFactory.CreateDataLeftoversCleanerExecutor(legacyOrion) };
            RunExecutors(dataLeftoverExecutor);
        }

        private void RunRegistryLeftoverExecutor(bool legacyOrion)
        {
            var registryLeftoverExecutor = new IExecutor[] { executorFactory.CreateRegistryLeftoversCleanerExecutor(legacyOrion) };
            RunExecutors(registryLeftoverExecutor);
        }
    }
}
