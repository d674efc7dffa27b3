/*
 * Exposes download control as a single shared WCF service instance that accepts concurrent calls.
 * InitiateDownload does its work on a thread-pool task. It resets forced fallback, upgrades server
 * certificates and starts a new long-running action. It then resolves and filters the install
 * chain for the requested packages, and hands the installer executors, followed by the per-package
 * download executors, to the runner. CancelDownload calls Cancel on the same long-running action
 * object, and SetDownloadCookie passes cookies to the downloader authentication.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.CentralizedUpgrade;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.ProductCatalog.Model.Metadata;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;
using WebDownloaderAuthentication = ValteMex.Administration.Common.WCF.IWebDownloaderAuthentication;

namespace ValteMex.Administration.Download.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class DownloadService : IDownloadService
    {
        private readonly IUpdatePathResolver updatePathResolver;
        private readonly IExecutorFactory executorFactory;
        private readonly IInstallerAvailabilityChecker availabilityChecker;
        private readonly IInstallChainFilter installChainFilter;
        private readonly ILogger logger;
        private readonly IDownloadExecutorsRunner downloadExecutorsRunner;
        private readonly ICentralizedUpgradeLongRunningAction centralizedUpgradeLongRunningAction;
        private readonly IDownloadObserverFactory downloadObserverFactory;
        private readonly IFalconInstallChainItemProvider falconInstallChainItemProvider;
        private readonly IAutoUpdateDownloader autoUpdateDownloader;
        private readonly IInstallationSession installationSession;
        private readonly IInstallationConfigurator installationConfigurator;
        private readonly WebDownloaderAuthentication downloaderAuthentication;
        private readonly IDownloaderControlSource downloaderControlSource;
        private readonly IServerCertificateUpgradeService certificateUpgradeService;

        /// <summary>
        /// Every dependency is required and null-checked; the logger is created from the factory
        /// for this instance.
        /// </summary>
        public DownloadService(
            IUpdatePathResolver updatePathResolver,
            IExecutorFactory executorFactory,
            IInstallerAvailabilityChecker availabilityChecker,
            IInstallChainFilter installChainFilter,
            IDownloadExecutorsRunner downloadExecutorsRunner,
            ICentralizedUpgradeLongRunningAction centralizedUpgradeLongRunningAction,
            IFalconInstallChainItemProvider falconInstallChainItemProvider,
            IDownloadObserverFactory downloadObserverFactory,
            IAutoUpdateDownloader autoUpdateDownloader,
            IInstallationSession installationSession,
            IInstallationConfigurator installationConfigurator,
            WebDownloaderAuthentication downloaderAuthentication,
            IDownloaderControlSource downloaderControlSource,
            IServerCertificateUpgradeService certificateUpgradeService,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(updatePathResolver, nameof(updatePathResolver));
            Require.NotNull(executorFactory, nameof(executorFactory));
            Require.NotNull(availabilityChecker, nameof(availabilityChecker));
            Require.NotNull(installChainFilter, nameof(installChainFilter));
            Require.NotNull(downloadExecutorsRunner, nameof(downloadExecutorsRunner));
            Require.NotNull(centralizedUpgradeLongRunningAction, nameof(centralizedUpgradeLongRunningAction));
            Require.NotNull(falconInstallChainItemProvider, nameof(falconInstallChainItemProvider));
            Require.NotNull(downloadObserverFactory, nameof(downloadObserverFactory));
            Require.NotNull(autoUpdateDownloader, nameof(autoUpdateDownloader));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(installationConfigurator, nameof(installationConfigurator));
            Require.NotNull(downloaderAuthentication, nameof(downloaderAuthentication));
            Require.NotNull(downloaderControlSource, nameof(downloaderControlSource));
            Require.NotNull(certificateUpgradeService, nameof(certificateUpgradeService));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.updatePathResolver = updatePathResolver;
            this.executorFactory = executorFactory;
            this.availabilityChecker = availabilityChecker;
            this.installChainFilter = installChainFilter;
            this.downloadExecutorsRunner = downloadExecutorsRunner;
            this.centralizedUpgradeLongRunningAction = centralizedUpgradeLongRunningAction;
            this.falconInstallChainItemProvider = falconInstallChainItemProvider;
            this.downloadObserverFactory = downloadObserverFactory;
            this.autoUpdateDownloader = autoUpdateDownloader;
            this.installationSession = installationSession;
            this.installationConfigurator = installationConfigurator;
            this.downloaderAuthentication = downloaderAuthentication;
            this.downloaderControlSource = downloaderControlSource;
            this.certificateUpgradeService = certificateUpgradeService;
            logger = loggerFactory.Create(this);
        }

        /// <summary>
        /// Task.Run unwraps the async lambda, so the returned task completes when the executors
        /// finish. Every exception is logged and swallowed inside the lambda, so the returned task
        /// does not fault on failure.
        /// </summary>
        public Task InitiateDownload(IEnumerable<PackageReference> packages, InstallerMetadataDto installer)
        {
            logger.Debug("Download initiation requested");
            return Task.Run(async () =>
                            {
                                try
                                {
                                    // These steps run in order. A throw in any of them, such as
                                    // the certificate upgrade, skips everything after it,
                                    // including creating the action and running executors.
                                    downloaderControlSource.ResetForceFallback();
                                    certificateUpgradeService.UpgradeServerCertificates();
                                    // The token comes from the same object that CancelDownload
                                    // later calls Cancel on.
                                    var cancellationToken = centralizedUpgradeLongRunningAction.CreateNewAction();
                                    var installChain = BuildInstallChain(packages);
                                    // A null installer yields no installer executors, because
                                    // ToInstallerMetadata is reached only through the
                                    // null-conditional call.
                                    var falconInstallerExecutors = CreateFalconInstallerExecutors(installer?.ToInstallerMetadata());
                                    var downloadExecutors = CreateDownloadExecutors(installChain);
                                    // Installer executors come first in the combined sequence,
                                    // ahead of every package download executor.
                                    var allExecutors = falconInstallerExecutors.Concat(downloadExecutors);
                                    await downloadExecutorsRunner.ExecuteAsync(allExecutors, downloadObserverFactory, cancellationToken);
                                    logger.Debug("Download initiation invoked");
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("Error during initiation of download", ex);
                                }
                            });
        }

        /// <summary>
        /// The second log line means only that Cancel returned.
        /// </summary>
        public void CancelDownload()
        {
            logger.Info("Download cancellation was requested.");
            centralizedUpgradeLongRunningAction.Cancel();
            logger.Info("Download cancelled.");
        }

        public void SetDownloadCookie(string name, string value, DateTime expires)
        {
            // Passes the cookie straight through; no validation happens here.
            downloaderAuthentication.RegisterCookie(name, value, expires);
        }

        /// <summary>
        /// Resolves the chain for the packages and the session's selected features, filters it, and
        /// materializes it with ToList. SetInstallerSources and the later filtering in
        /// CreateDownloadExecutors therefore work on the same item objects.
        /// </summary>
        private IEnumerable<InstallChainItem> BuildInstallChain(IEnumerable<PackageReference> packages)
        {
            var installChainModel = updatePathResolver.GetInstallChain(packages, installationSession.FeaturesToInstall);
            var installChain = installChainFilter.Filter(installChainModel.InstallChain).ToList();
            availabilityChecker.SetInstallerSources(installChain);
            var installerNames = installChain.Select(x => x.InstallerName);
            logger.Debug("Initiated download of the following items: " + string.Join(", ", installerNames));
            return installChain;
        }

        /// <summary>
        /// Only items with an automatic update get a download step; items the factory gives no
        /// executor for are dropped.
        /// </summary>
        private IEnumerable<IExecutor> CreateDownloadExecutors(IEnumerable<InstallChainItem> installChain)
        {
            return installChain
                .Where(x => x.IsAutomaticUpdateAvailable)
                .Select(executorFactory.CreateDownloadExecutorOrNull)
                .WhereNotNull()
                .ToArrayIfNeeded();
        }

        /// <summary>
        /// With catalog data, returns a download executor followed by an installer executor for the
        /// same chain item. Without catalog data, it fetches the installer file directly and
        /// returns only an installer executor pointing at that file. It returns nothing if the
        /// fetch yields no path.
        /// </summary>
        private IEnumerable<IExecutor> CreateFalconInstallerExecutors(InstallerMetadata metadata)
        {
            if (metadata == null)
            {
                return Enumerable.Empty<IExecutor>();
            }

            metadata.Uri = metadata.Uri.IsAbsoluteUri
                ? metadata.Uri
                : new Uri(new Uri("file://"), metadata.Uri);

            var installChainItem = falconInstallChainItemProvider.GetInstallChainItem(metadata);
            if (installChainItem == null)
            {
                logger.Warn($"Cannot get installer data from Product Catalog. Version: {metadata.Version}");
                // This fallback fetch receives CancellationToken.None, so CancelDownload cannot
                // stop it, and it runs synchronously inside the InitiateDownload task.
                string updatedFile = autoUpdateDownloader.DownloadWithRetry(metadata, CancellationToken.None);
                if (!string.IsNullOrWhiteSpace(updatedFile))
                {
                    // The fallback chain item carries only InstallerRepository, built from the
                    // returned path, which the Uri constructor must accept as a valid absolute
                    // path or Uri.
                    installChainItem = new InstallChainItem() { InstallerRepository = new Uri(updatedFile) };
                    return new[] { executorFactory.CreateFalconInstallerExecutor(installChainItem) };
                }

                logger.Warn("Cannot copy installer from MainServer");
                return Enumerable.Empty<IExecutor>();
            }

            // Both executors are built from the catalog's chain item, with the download step ahead
            // of the installer step.
            return new[]
                   {
                       executorFactory.CreateDownloadExecutorOrNull(installChainItem),
                       executorFactory.CreateFalconInstallerExecutor(installChainItem)
                   };
        }
    }
}
