/*
 * Prepares installer files for an offline upgrade: it checks preconditions, upgrades server
 * certificates, expands the offline content into a filtered install chain, writes the default
 * product catalog, checks system-drive space and runs one download executor per chain item. If the
 * chain holds a newer SWA installer, that installer is then run and awaited. Progress lives in one
 * shared result object that ReportProgress mutates and GetProgress hands out. Executor and
 * service-update errors feed a shared message buffer and failure flag, which pick the final
 * report. PreStageAsync runs PreStage on a worker task and turns any exception into an error
 * report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.Download;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.Utils.Update;

namespace ValteMex.Administration.InstallExecutor
{
    /// <summary>
    /// Keeps the progress and error state of the latest run on the instance, so concurrent PreStage
    /// calls on one instance would share that state.
    /// </summary>
    public class OfflinePreStageManager : IOfflinePreStageManager
    {
        private readonly IUpdaterProcessExecutor updaterProcessExecutor;
        private readonly IProductCatalogProvider productCatalogProvider;
        private readonly IOfflineContentProvider offlineContentProvider;
        private readonly IProductCatalogWriter productCatalogWriter;
        private readonly IInstallChainFilter installChainFilter;
        private readonly IInstallChainItemProvider installChainItemProvider;
        private readonly IInstallerAvailabilityChecker installerAvailabilityChecker;
        private readonly ICurrentSetupInfo currentSetup;
        private readonly IOptions options;
        private readonly IExecutorFactory executorFactory;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly ICentralizedUpgradeInfoProvider centralizedUpgradeInfo;
        private readonly ILogger logger;
        private readonly ITranslator translator;
        private readonly ISystemInfoCollector systemInfoCollector;
        private readonly IConnectivityService connectivityService;
        private readonly IOrionDbDataProvider orionDbDataProvider;
        private readonly IDownloaderControlSource downloaderControlSource;
        private readonly IServerCertificateUpgradeService certificateUpgradeService;
        /// <summary>
        /// Set by any executor Error message or by a failed service update, and read once at the
        /// end of PreStage to pick the final report. It is reset at the start of PreStage, so a
        /// failure from an earlier run on the same instance does not carry over.
        /// </summary>
        private bool isPreStageFailed;

        /// <summary>
        /// Replaced with a fresh object at the start of each PreStage and otherwise only mutated,
        /// so a caller polling GetProgress keeps seeing live values of the current run.
        /// </summary>
        private OfflinePreStagingProgressResult LastProgressResult { get; set; } = new OfflinePreStagingProgressResult();

        /// <summary>
        /// Collects executor Error messages and SWA update failures; it is replaced in
        /// RunExecutors, so only errors from the current run reach the final issues report.
        /// </summary>
        private StringBuilder LastExecutorErrorMessages { get; set; } = new StringBuilder();

        /// <summary>
        /// 1618 is the Windows Installer exit code for another installation already in progress; it
        /// selects the dedicated message in GetSwaUpdateErrorMessage.
        /// </summary>
        private const int InstallAlreadyRunningErrorCode = 1618;

        /// <summary>
        /// Passed to the updater process on every SWA installer start.
        /// </summary>
        private readonly string[] SwaOptionalParams = { "--respawn" };

        /// <summary>
        /// Every argument is checked for null before any field is set, so a missing dependency
        /// fails construction outright; only the logger created from the factory is kept, not the
        /// factory itself.
        /// </summary>
        public OfflinePreStageManager(IUpdaterProcessExecutor updaterProcessExecutor,
            IProductCatalogProvider productCatalogProvider, IOfflineContentProvider offlineContentProvider,
            IProductCatalogWriter productCatalogWriter, IInstallChainFilter installChainFilter,
            IInstallChainItemProvider installChainItemProvider, IInstallerAvailabilityChecker installerAvailabilityChecker,
            ICurrentSetupInfo currentSetup, IOptions options, IExecutorFactory executorFactory, 
            IInstallerPathsProvider installerPathsProvider,
            ICentralizedUpgradeInfoProvider centralizedUpgradeInfo,
            ILoggerFactory loggerFactory, ITranslator translator, ISystemInfoCollector systemInfoCollector,
            IConnectivityService connectivityService, IOrionDbDataProvider orionDbDataProvider, 
            IDownloaderControlSource downloaderControlSource, IServerCertificateUpgradeService certificateUpgradeService)
        {
            Require.NotNull(updaterProcessExecutor, nameof(updaterProcessExecutor));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            Require.NotNull(offlineContentProvider, nameof(offlineContentProvider));
            Require.NotNull(productCatalogWriter, nameof(productCatalogWriter));
            Require.NotNull(installChainFilter, nameof(installChainFilter));
            Require.NotNull(installChainItemProvider, nameof(installChainItemProvider));
            Require.NotNull(installerAvailabilityChecker, nameof(installerAvailabilityChecker));
            Require.NotNull(currentSetup, nameof(currentSetup));
            Require.NotNull(options, nameof(options));
            Require.NotNull(executorFactory, nameof(executorFactory));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(centralizedUpgradeInfo, nameof(centralizedUpgradeInfo));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(systemInfoCollector, nameof(systemInfoCollector));
            Require.NotNull(connectivityService, nameof(connectivityService));
            Require.NotNull(orionDbDataProvider, nameof(orionDbDataProvider));
            Require.NotNull(downloaderControlSource, nameof(downloaderControlSource));
            Require.NotNull(certificateUpgradeService, nameof(certificateUpgradeService));
            this.updaterProcessExecutor = updaterProcessExecutor;
            this.productCatalogProvider = productCatalogProvider;
            this.offlineContentProvider = offlineContentProvider;
            this.productCatalogWriter = productCatalogWriter;
            this.installChainFilter = installChainFilter;
            this.installChainItemProvider = installChainItemProvider;
            this.installerAvailabilityChecker = installerAvailabilityChecker;
            this.currentSetup = currentSetup;
            this.options = options;
            this.executorFactory = executorFactory;
            this.installerPathsProvider = installerPathsProvider;
            this.centralizedUpgradeInfo = centralizedUpgradeInfo;
            this.translator = translator;
            this.systemInfoCollector = systemInfoCollector;
            this.connectivityService = connectivityService;
            this.orionDbDataProvider = orionDbDataProvider;
            this.downloaderControlSource = downloaderControlSource;
            this.certificateUpgradeService = certificateUpgradeService;

            logger = loggerFactory.Create(this);
        }

        public void PreStage()
        {
            // Resetting progress, the failure flag and the downloader fallback first means a
            // second run on the same instance does not inherit results from the first.
            LastProgressResult = new OfflinePreStagingProgressResult();
            isPreStageFailed = false;
            downloaderControlSource.ResetForceFallback();
            ReportProgress(string.Empty, 0, "Initializing...");
            // A failed precondition throws, which PreStageAsync turns into a reported error;
            // nothing has been written to disk at this point.
            if (!AllowStartPreStaging(out var errorMessage))
            {
                throw new InvalidOperationException(errorMessage);
            }

            // Certificates are upgraded before any content is read, so even a run that later finds
            // nothing to prepare has already done this step.
            certificateUpgradeService.UpgradeServerCertificates();

            var packages = offlineContentProvider.GetContent();
            var allAvailableProducts = productCatalogProvider.GetProductCatalogModel().Catalog.ToList();
            var filteredInstallChain = new List<InstallChainItem>();

            ReportProgress(string.Empty, 3, "Calculating files to be prepared...");

            // Each offline package is looked up in the full catalog and expanded into its install
            // chain items; items from all packages are concatenated before filtering.
            foreach (var package in packages)
            {
                filteredInstallChain.AddRange(
                    installChainItemProvider.GetInstallChainItem(allAvailableProducts.First(package), true));
            }

            // The filter runs once over the combined list, so an empty result means no package
            // contributed anything to prepare, which is treated as an error rather than a
            // successful no-op.
            filteredInstallChain = installChainFilter.Filter(filteredInstallChain).ToList();

            if (!filteredInstallChain.Any())
            {
                throw new InvalidOperationException("The Update Tool cannot prepare installation files; no files to be prepared were identified. " +
                    "Download the offline installer or retry preparing installation files.");
            }

            // The SWA item is picked by a case-insensitive installer name match before the
            // executors run, so it is known later even though the download executors handle it
            // like any other item.
            var swaChainItem = filteredInstallChain.FirstOrDefault(i => !string.IsNullOrEmpty(i.InstallerName) && i.InstallerName.EqualsIgnoreCase("SWA"));

            ReportProgress(string.Empty, 10, "Copying product catalog to installers folder...");

            // The catalog is written into the same sub-installers folder that AllowStartPreStaging
            // required to be set.
            CopyProductCatalog(options.SubInstallersPath);

            ReportProgress(string.Empty, 15, "Verifying bits to be copied...");

            // The availability checker receives the whole filtered chain before any executor is
            // created from it.
            installerAvailabilityChecker.SetInstallerSources(filteredInstallChain);

            // Chain items for which the factory returns null get no executor and are skipped by
            // both the space check and the copy loop.
            var executors = filteredInstallChain.Select(executorFactory.CreateDownloadExecutorOrNull).WhereNotNull().ToArrayIfNeeded();
            CheckForAvailableSpace(executors);

            RunExecutors(executors);

            // The SWA update runs only when the chain contains SWA and AllowUpdateSwa finds the
            // installed version older; otherwise the run goes straight to the final report.
            if (swaChainItem != null && AllowUpdateSwa(swaChainItem))
            {
                ReportProgress(string.Empty, 90, "Updating ValteMex Administration service...");

                var swaMsiPath = GetSwaMsi(swaChainItem);
                if (string.IsNullOrEmpty(swaMsiPath))
                {
                    throw new FileNotFoundException(translator.Translate("The Update Tool did not find the ValteMex Administration service installer in '{0}'. Retry preparing installation files.", options.SubInstallersPath));
                }

                // With another installation running, the 1618 message is reported at 0% and the
                // method returns, so neither the final report below nor the internet warning
                // change happens.
                if (EnvironmentUtils.IsAnotherInstallationRunning())
                {
                    var progressMessage = GetSwaUpdateErrorMessage(InstallAlreadyRunningErrorCode);
                    ReportProgress(progressMessage, 0, string.Empty);
                    return;
                }

                logger.Info("Updating ValteMex.Administration service ...");
                // OR-ing keeps an earlier executor failure in place even if the service update
                // succeeds.
                isPreStageFailed |= !UpdateSwa(swaMsiPath);
            }

            // A failed run reports percent 0 with the gathered messages; only a fully successful
            // run reaches 100% and hides the internet warning.
            if (isPreStageFailed)
            {
                var issuesMessage = translator.Translate("Preparing completed with the following issues: ") + Environment.NewLine + LastExecutorErrorMessages?.ToString();
                issuesMessage += translator.Translate("Check logs for details.");
                ReportProgress(issuesMessage, 0, string.Empty);
            }
            else
            {
                ReportProgress(string.Empty, 100, "Preparing completed successfully.");
                connectivityService.SetHideInternetWarning(true);
            }
        }

        public Task PreStageAsync()
        {
            // The returned task completes normally even when PreStage throws: the exception is
            // logged and its message becomes the ErrorMessage at 0%, so callers must read
            // GetProgress to detect failure.
            return Task.Run(() =>
                {
                    try
                    {
                        PreStage();
                    }
                    catch (Exception e)
                    {
                        logger.Error($"The following error occurred when preparing files:", e);
                        ReportProgress(translator.Translate("The following error occurred when preparing files: ") + e.Message, 0,
                            string.Empty);
                    }
                }
            );
        }

        /// <summary>
        /// Returns the live object, not a snapshot, so fields can change between reads while a run
        /// is in progress.
        /// </summary>
        public OfflinePreStagingProgressResult GetProgress()
        {
            return LastProgressResult;
        }

        /// <summary>
        /// Sums the expected installer sizes of all executors and compares them with free space on
        /// the system drive, throwing before any copying starts if they do not fit.
        /// </summary>
        private void CheckForAvailableSpace(IExecutor[] executors)
        {
            logger.Debug("CheckForAvailableSpace started.");

            if (executors == null)
            {
                return;
            }

            // The nullable Sum skips executors whose item or size is null, so they count as zero;
            // with sizes 500, 1200 and 300 the requirement is 2000 MB.
            long? requiredMbytes = executors.Sum(x => x.Item?.InstallerSizeMbytes);

            // Only the root of the drive holding the system directory is measured, regardless of
            // where the sub-installers folder lives.
            var systemDrivePath = Path.GetPathRoot(Environment.SystemDirectory);
            int availableMbytes = (int)systemInfoCollector.GetDiskFreeSpace(new Uri(systemDrivePath)).BytesToMbytes();

            logger.Debug($"CheckForAvailableSpace. Required installers size '{requiredMbytes} Mb'; Available on '{systemDrivePath}' drive '{availableMbytes} Mb'.");

            // Example: 2000 MB required against 1500 MB available throws with both numbers in the
            // message; equal values pass.
            if (requiredMbytes > availableMbytes)
            {
                throw new Exception(translator.Translate("Not enough free space. Required: '{0} Mb', available: '{1} Mb'. Ensure that the required disk space is free.", requiredMbytes, availableMbytes));
            }

            logger.Debug("CheckForAvailableSpace finished.");
        }

        private void CopyProductCatalog(string sourceFolder)
        {
            productCatalogWriter.WriteDefault(Path.Combine(sourceFolder, ProductCatalogConstants.DefaultFileName));
        }

        /// <summary>
        /// Maps the SWA chain item's download resource to its location under the local installers
        /// path; a null or empty result makes PreStage throw FileNotFoundException.
        /// </summary>
        private string GetSwaMsi(InstallChainItem swaChainItem)
        {
            return installerPathsProvider.TransformToLocalInstallersPath(swaChainItem.ToDownloadResource());
        }

        /// <summary>
        /// Compares the SWA version recorded in the database for the main host with the chain
        /// item's version; if that lookup or Version.Parse throws, it falls back to the local setup
        /// and allows the update unless an installed SWA component is at least as new.
        /// </summary>
        private bool AllowUpdateSwa(InstallChainItem swaChainItem)
        {
            try
            {
                var swaVersion = orionDbDataProvider.GetSwaServiceVersionForHost(orionDbDataProvider.GetMainHostServerName());
                // Example: a database version "2.1.0" against a chain version 2.2.0 returns true;
                // "2.2.0" against 2.2.0 returns false.
                return Version.Parse(swaVersion) < swaChainItem.ProductVersion;
            }
            catch (Exception e)
            {
                logger.Warn($"Unable to identify swa service version through DB.", e);
            }
            // fallback to local check
            return !currentSetup.Components.Any(x => x.IsEqual("SWA") && x.Version >= swaChainItem.ProductVersion);
        }

        /// <summary>
        /// Starts the SWA installer and waits up to three minutes; exit code 0 means success, any
        /// other code or any exception appends a message to LastExecutorErrorMessages and returns
        /// false.
        /// </summary>
        bool UpdateSwa(string swaMsiPath)
        {
            try
            {
                IProcess installProcess = updaterProcessExecutor.Start(swaMsiPath, SwaOptionalParams);
                // 180000 ms; the exit code is read right after the wait returns.
                installProcess.WaitForExit((int)TimeSpan.FromMinutes(3).TotalMilliseconds);
                if (installProcess.ExitCode == 0)
                {
                    logger.Info("ValteMex.Administration service updated...");
                    return true;
                }

                var errorMessage = GetSwaUpdateErrorMessage(installProcess.ExitCode);
                logger.Error(errorMessage);
                LastExecutorErrorMessages?.AppendLine(errorMessage);
            }
            catch (Exception e)
            {
                LastExecutorErrorMessages?.AppendLine(e.Message);
            }

            return false;
        }

        /// <summary>
        /// Code 1618 gets the specific already-in-progress text; every other nonzero code gets the
        /// generic failure text.
        /// </summary>
        string GetSwaUpdateErrorMessage(int errorCode)
        {
            if (errorCode == InstallAlreadyRunningErrorCode)
            {
                return translator.Translate("ValteMex.Administration service update failed: another installation is already in progress. Complete that installation before proceeding with this install.");
            }
            return translator.Translate("ValteMex.Administration service update failed");
        }

        /// <summary>
        /// Checks run in order and the first failure wins: the sub-installers path must be set, an
        /// Observability product must be installed, and no Centralized Upgrade session may be
        /// active.
        /// </summary>
        private bool AllowStartPreStaging(out string errorMessage)
        {
            errorMessage = null;

            if (string.IsNullOrEmpty(options.SubInstallersPath))
            {
                errorMessage = "The path to prepared installers does not exist. Run the ValteMex Platform Installer.";
                return false;
            }

            if (!currentSetup.Products.Any(x => x.IsEqual("Observability")))
            {
                errorMessage = "Preparing is supported for upgrades. There is no ValteMex Platform installed on the server. Run the ValteMex Platform Installer.";
                return false;
            }

            if (centralizedUpgradeInfo.IsSessionActive)
            {
                errorMessage =
                    "Cannot prepare installation files because there is a Centralized Upgrade session in progress. Cancel the Centralized Upgrade (Settings > My Deployment > Update Tool) and retry preparing.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs each executor to completion one after another, spreading 70 percentage points
        /// evenly between the 20% start and the 90% end.
        /// </summary>
        private void RunExecutors(IEnumerable<IExecutor> executors)
        {
            ReportProgress(string.Empty, 20, "Copying required bits...");

            LastExecutorErrorMessages = new StringBuilder();

            // Example: with 4 executors each step is 17.5, so the executors are reported at 37.5,
            // 55, 72.5 and 90 before the closing 90% report.
            var progressStep = 70 / (double)(executors.Count());

            foreach (var executor in executors)
            {
                // The step is added to Percent before reporting, so the first executor already
                // shows 20 plus one step rather than 20.
                ReportProgress(string.Empty, LastProgressResult.Percent += progressStep, $"{translator.Translate("Copying:")} {executor.Item?.InstallerName}");

                var observable = executor.Execute();
                // The subscription is made before Connect so OnNextMessage sees every message;
                // disposing it after the wait detaches the handler before the next executor
                // starts.
                using (observable.Subscribe(OnNextMessage))
                {
                    observable.Connect();
                    // Blocks the calling thread until the executor's sequence ends, which keeps
                    // executors strictly sequential.
                    observable.LastOrDefaultAsync().Wait();
                }
            }

            ReportProgress(string.Empty, 90, "Copying required bits completed...");
        }

        /// <summary>
        /// Non-empty texts are passed through the translator before being stored; empty or null
        /// texts become string.Empty. The untranslated values are what goes to the log.
        /// </summary>
        private void ReportProgress(string errorMessage, double percent, string progressMessage)
        {
            LastProgressResult.ErrorMessage = string.IsNullOrEmpty(errorMessage) ? string.Empty : translator.Translate(errorMessage);
            LastProgressResult.Percent = percent;
            LastProgressResult.ProgressMessage = string.IsNullOrEmpty(progressMessage) ? string.Empty : translator.Translate(progressMessage);
            logger.Info($"Reported ProgressMessage: '{progressMessage}'; Percent: '{percent}'; ErrorMessage: '{errorMessage}'.");
        }

        /// <summary>
        /// Only Error events affect the run: they set the failure flag and add their text to the
        /// issues list; every other event type is ignored here.
        /// </summary>
        private void OnNextMessage(InstallExecutorMessage message)
        {
            var isError = message.EventType == InstallExecutorEventType.Error;
            isPreStageFailed |= isError;
            if (isError)
            {
                LastExecutorErrorMessages?.AppendLine(message.Message);
            }
        }
    }
}
