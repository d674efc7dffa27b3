/*
 * Loads, caches and serves the product catalog model, picking the source each time the cache is
 * empty or invalidated. GetProductCatalogModel is the single entry point: under the refresh lock
 * it calls RetrieveProductCatalog, or ReadLegacyCatalogFromCache when a legacy reload was
 * requested. RetrieveProductCatalog asks DownloadProductCatalogFromSource for a model, which may
 * come from the database, the local cache or the remote provider, then writes it back to the cache
 * when needed and aligns its stages. The productCatalog field is shared state: Reset and
 * InvalidateCache clear it, and LoadCachedProductCatalogOrNull can fill it during a load.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Common.Utils;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.DataProviders.WebApi;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.ProductCatalog.Model.Metadata;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Utils.Registry;
using SystemInterface.IO;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// Also subscribes itself to the refresh service, so any refresh through that service drops the
    /// cached model via Reset.
    /// </summary>
    public class CachingProductCatalogProvider : IProductCatalogProvider, IProductCatalogModelProvider, IResetable, ICatalogCacheInvalidator
    {
        private readonly ILogger logger;
        /// <summary>
        /// Remote catalog provider, used for version checks and downloads; the factory runs only
        /// when Value is first read.
        /// </summary>
        private readonly ResetableLazy<IProductCatalogProviderWithMetadata> underlyingCatalogProvider;
        /// <summary>
        /// Database catalog provider, read during uninstall and by scalability engines in
        /// NoDownload mode.
        /// </summary>
        private readonly ResetableLazy<IProductCatalogProviderWithDbAccess> databaseCatalogProvider;
        private readonly IRefreshService refreshService;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IOptions options;
        private readonly IWebApiProductCatalogProviderSettings productCatalogProviderSettings;
        /// <summary>
        /// Cached model; null means the next GetProductCatalogModel call reloads it.
        /// </summary>
        private ProductCatalogModel productCatalog;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IStageAdjuster stageAdjuster;
        private readonly IPersistedProductCatalogProvider persistedProductCatalogProvider;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IAutoUpdateInstallationSession autoUpdateInstallationSession;
        private readonly ICuSessionChecker cuSessionChecker;
        private readonly IFile file;
        private readonly ITimeMachineFilter timeMachineFilter;
        private readonly IOfflineBundleDetector offlineBundleDetector;
        private readonly IConfigurationWizardProvider configurationWizardProvider;
        private readonly ICatalogStageProvider catalogStageProvider;
        /// <summary>
        /// Forces one reload on the next GetProductCatalogModel even if productCatalog was set
        /// again in the meantime; cleared after that reload.
        /// </summary>
        private bool invalidateCache;
        /// <summary>
        /// One-shot request to load the legacy catalog file instead of the normal sources;
        /// ReadLegacyCatalogFromCache clears it.
        /// </summary>
        private bool allowLegacyPc;

        public CachingProductCatalogProvider(
            IRefreshService refreshService,
            IProductCatalogProviderWithMetadataFactory productCatalogProviderWithMetadataFactory,
            Func<Type, ILogger> loggerFactory,
            IHostConfiguration hostConfiguration,
            IOptions options,
            IWebApiProductCatalogProviderSettings productCatalogProviderSettings,
            IServerRoleProvider serverRoleProvider,
            IStageAdjuster stageAdjuster,
            IPersistedProductCatalogProvider persistedProductCatalogProvider,
            IInstallerPathsProvider installerPathsProvider,
            IAutoUpdateInstallationSession autoUpdateInstallationSession,
            ICuSessionChecker cuSessionChecker,
            IFile file,
            ITimeMachineFilter timeMachineFilter,
            IOfflineBundleDetector offlineBundleDetector,
            IProductCatalogProviderWithDbAccessFactory productCatalogProviderWithDbAccessFactory,
            IConfigurationWizardProvider configurationWizardProvider,
            ICatalogStageProvider catalogStageProvider
            )
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(productCatalogProviderWithMetadataFactory, nameof(productCatalogProviderWithMetadataFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(options, nameof(options));
            Require.NotNull(productCatalogProviderSettings, nameof(productCatalogProviderSettings));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(stageAdjuster, nameof(stageAdjuster));
            Require.NotNull(persistedProductCatalogProvider, nameof(persistedProductCatalogProvider));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(file, nameof(file));
            Require.NotNull(autoUpdateInstallationSession, nameof(autoUpdateInstallationSession));
            Require.NotNull(cuSessionChecker, nameof(cuSessionChecker));
            Require.NotNull(timeMachineFilter, nameof(timeMachineFilter));
            Require.NotNull(offlineBundleDetector, nameof(offlineBundleDetector));
            Require.NotNull(productCatalogProviderWithDbAccessFactory, nameof(productCatalogProviderWithDbAccessFactory));
            Require.NotNull(configurationWizardProvider, nameof(configurationWizardProvider));
            Require.NotNull(catalogStageProvider, nameof(catalogStageProvider));
            // The logger is created for the runtime type, so a subclass logs under its own name.
            logger = loggerFactory(GetType());
            this.refreshService = refreshService;
            this.hostConfiguration = hostConfiguration;
            this.options = options;
            this.productCatalogProviderSettings = productCatalogProviderSettings;
            this.serverRoleProvider = serverRoleProvider;
            this.stageAdjuster = stageAdjuster;
            this.persistedProductCatalogProvider = persistedProductCatalogProvider;
            this.installerPathsProvider = installerPathsProvider;
            this.autoUpdateInstallationSession = autoUpdateInstallationSession;
            this.cuSessionChecker = cuSessionChecker;
            this.file = file;
            this.timeMachineFilter = timeMachineFilter;
            this.offlineBundleDetector = offlineBundleDetector;
            this.configurationWizardProvider = configurationWizardProvider;
            this.catalogStageProvider = catalogStageProvider;
            // The factory Create methods are passed as delegates and are not invoked here, so
            // construction does no remote or database work.
            underlyingCatalogProvider = new ResetableLazy<IProductCatalogProviderWithMetadata>(refreshService, productCatalogProviderWithMetadataFactory.Create);
            databaseCatalogProvider = new ResetableLazy<IProductCatalogProviderWithDbAccess>(refreshService, productCatalogProviderWithDbAccessFactory.Create);
            // Subscribing registers this instance; its Reset then clears the cached model on
            // refresh.
            this.refreshService.Subscribe(this);
        }

        /// <summary>
        /// The refresh type is ignored: every kind of refresh discards the model.
        /// </summary>
        public void Reset(RefreshType type)
        {
            productCatalog = null;
        }

        /// <summary>
        /// Clears the model, sets invalidateCache so the next read reloads even if the field is
        /// refilled, and refreshes everything subscribed to the refresh service.
        /// </summary>
        public void InvalidateCache()
        {
            logger.Info("Product catalog cache invalidated");
            productCatalog = null;
            invalidateCache = true;
            refreshService.Refresh(RefreshType.All);
        }

        /// <summary>
        /// Reloads at once rather than waiting for the next read; with allowLegacyProductCatalog
        /// true the legacy file in the installers folder is the only source, and a missing file
        /// throws FailedToGetProductCatalogException.
        /// </summary>
        public void InvalidateCacheAndForceReload(bool allowLegacyProductCatalog)
        {
            allowLegacyPc = allowLegacyProductCatalog;
            InvalidateCache();
            logger.Info("Force Product catalog reload");
            GetProductCatalogModel();
            // ReadLegacyCatalogFromCache clears allowLegacyPc before it returns, so the parameter
            // is what marks the loaded model as legacy.
            productCatalog.Legacy = allowLegacyProductCatalog;
        }

        public ProductCatalogModel GetProductCatalogModel()
        {
            // The refresh lock is held across both the check and the load, so a refresh cannot
            // clear productCatalog halfway through.
            using (refreshService.LockRefresh())
            {
                if (productCatalog == null || invalidateCache)
                {
                    // Any exception from either loader propagates, leaves invalidateCache
                    // unchanged and keeps the field null, so the next call tries again.
                    productCatalog = allowLegacyPc ? ReadLegacyCatalogFromCache() : RetrieveProductCatalog();
                    invalidateCache = false;
                }
                return productCatalog;
            }
        }

        /// <summary>
        /// Only reports whether a model is cached; unlike GetProductCatalogModel it never starts a
        /// load.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                using (refreshService.LockRefresh())
                {
                    return productCatalog != null;
                }
            }
        }

        /// <summary>
        /// Reading the version loads the catalog first if it is not cached.
        /// </summary>
        public int GetVersion()
        {
            return GetProductCatalogModel().Version;
        }

        private ProductCatalogModel RetrieveProductCatalog()
        {
            ProductCatalogWithSource productCatalogWithSource = DownloadProductCatalogFromSource();
            // Null only comes back when a cached version was found, the remote one was not newer
            // and the cached model then failed to load; the cache is read again here with no
            // catch, so a second failure propagates.
            if (productCatalogWithSource == null)
            {
                return ReadProductCatalogFromCache(); 
            }

            ProductCatalogModel catalog = productCatalogWithSource.ProductCatalogModel;
            // A freshly downloaded or database model is always written to the cache; a cached
            // model is written again only when the default file is missing from the installers
            // folder.
            if(!productCatalogWithSource.IsLoadedFromCache 
                || !CachedCatalogExistsInInstallersFolder(ProductCatalogConstants.DefaultFileName))
            {
                CacheProductCatalog(catalog);
            }

            // Scalability engines skip the RTM-to-GA alignment; stage alignment to options below
            // applies to every role and source.
            if (!serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                stageAdjuster.AlignRtmPackagesToGA(catalog);
            }

            logger.Info($"Using Product Catalog with version: {catalog.Version}");
            stageAdjuster.AlignStageToOptions(catalog);

            return catalog;
        }

        private ProductCatalogModel ReadLegacyCatalogFromCache()
        {
            // Cleared before the file check, so the request holds even if this call throws and
            // later loads use the normal sources.
            allowLegacyPc = false;
            if (!CachedCatalogExistsInInstallersFolder(ProductCatalogConstants.LegacyFileName))
            {
                logger.Error("Cached legacy product catalog wasn't found. " + ProductCatalogConstants.LegacyFileName + " is missing in %ProgramData%\\ValteMex\\Installers");
                // The exception carries a summary, the missing-file detail and manual recovery
                // steps for the user.
                throw new FailedToGetProductCatalogException("Could not find legacy product catalog.", ProductCatalogConstants.LegacyFileName + " is missing in %ProgramData%\\ValteMex\\Installers folder.", "Download catalog from https://downloads.vendor.example/installer/catalog.json.zip, unzip it, copy to %ProgramData%\\ValteMex\\Installers folder and rename to " + ProductCatalogConstants.LegacyFileName + ".");
            }
            logger.Info("Loading legacy product catalog from cache");
            return persistedProductCatalogProvider.GetLegacyProductCatalogModel();
        }

        private bool CachedCatalogExistsInInstallersFolder(string fileName)
        {
            // Existence is checked through the injected IFile rather than the static file API.
            string cachedProductCatalogPath = Path.Combine(installerPathsProvider.InstallersLocation, fileName);
            return file.Exists(cachedProductCatalogPath);
        }

        private ProductCatalogModel ReadProductCatalogFromCache()
        {
            return persistedProductCatalogProvider.GetProductCatalogModel();
        }

        /// <summary>
        /// Any failure while reading the cached version is logged and turned into null, which
        /// callers treat as having no usable cache.
        /// </summary>
        private ProductCatalogVersion GetCachedCatalogVersion()
        {
            try
            {
                return persistedProductCatalogProvider.GetProductCatalogVersion();
            }
            catch (Exception)
            {
                logger.Info("Could not get cached product catalog version");
            }

            return null;
        }

        /// <summary>
        /// Source order: the database during uninstall, then the cache when its version is not
        /// older than the remote one, otherwise LoadCachedOrRemoteProductCatalog decides.
        /// </summary>
        private ProductCatalogWithSource DownloadProductCatalogFromSource()
        {
            ProductCatalogVersion cachedCatalogVersion = null;
            ProductCatalogVersion remoteCatalogVersion = null;

            // If the database returns null the method continues with the normal cache and remote
            // checks.
            if (options.Uninstall)
            {
                logger.Debug("It's full uninstall.Trying to retrieve product catalog from DB");
                ProductCatalogModel productCatalogModel = databaseCatalogProvider.Value.GetProductCatalogModel();
                if (productCatalogModel != null)
                {
                    logger.Debug($"Product catalog version:{productCatalogModel.Version} was taken from DB");
                    return new ProductCatalogWithSource(productCatalogModel, false);
                }
            }

            // Scalability engines never read the cached version, so for them cachedCatalogVersion
            // stays null, the comparison below is skipped and no cache fallback happens later.
            if (!serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                cachedCatalogVersion = GetCachedCatalogVersion();
            }

            // The cache is compared with the remote version only for a production stage and plain
            // Download mode; ForceDownload, NoDownload or an overridden stage go straight to
            // LoadCachedOrRemoteProductCatalog.
            if (cachedCatalogVersion != null && !IsCatalogStageOverriden() && productCatalogProviderSettings.DownloadCatalogType == DownloadCatalogType.Download)
            {
                remoteCatalogVersion = LoadProductCatalogVersion(cachedCatalogVersion);

                // Example: cached 5.3 and remote 5.3 or 5.2 use the cache; cached 5.2 and remote
                // 5.3 fall through to a download. If the remote version could not be read it is
                // null and the download path is taken too.
                if (remoteCatalogVersion != null && remoteCatalogVersion.DataVersion.ToVersion() <= cachedCatalogVersion.DataVersion.ToVersion())
                {
                    logger.Info("Cached product catalog version is equal or higher than remote product catalog version - using cached product catalog.");
                    ProductCatalogWithSource cachedCatalogWithSource = LoadCachedProductCatalogOrNull();

                    // Equal versions whose cached data still has an Undetected system requirement
                    // force a download; passing null as the cached version skips the session guard
                    // and the cache fallback, so a failed download then throws.
                    if (remoteCatalogVersion.DataVersion.ToVersion() == cachedCatalogVersion.DataVersion.ToVersion()
                        && cachedCatalogWithSource != null
                        && IsAnyUndetectedSystemRequirementPresent(cachedCatalogWithSource.ProductCatalogModel.Catalog))
                    {
                        return LoadCachedOrRemoteProductCatalog(null, remoteCatalogVersion);
                    }

                    // Auto-update is configured from the newest RTM default-branch installer found
                    // in the cached catalog; with no cached model it receives null and only marks
                    // the check done.
                    InstallerMetadata latestFalconMetadata = cachedCatalogWithSource != null ? GetLatestFalconMetadata(cachedCatalogWithSource.ProductCatalogModel) : null;
                    ConfigureAutoUpdateIfNeeded(latestFalconMetadata);
                    // This can be null when the cached model failed to load;
                    // RetrieveProductCatalog handles that case.
                    return cachedCatalogWithSource;
                }
            }

            return LoadCachedOrRemoteProductCatalog(cachedCatalogVersion, remoteCatalogVersion);
        }

        /// <summary>
        /// Scans products in parallel and cancels the remaining work as soon as one product lists
        /// an Undetected database or OS; returns false on an offline bundle or when the scan fails.
        /// </summary>
        private bool IsAnyUndetectedSystemRequirementPresent(System.Collections.Generic.IEnumerable<ProductModel> catalog)
        {
            if (offlineBundleDetector.IsOfflineBundle())
                return false;

            var tokenSource = new CancellationTokenSource();
            var result = false;

            try
            {
                // Cancelling the token makes ForAll throw OperationCanceledException, which is
                // swallowed below, so result keeps the value set before cancelling.
                catalog.AsParallel()
                    .WithCancellation(tokenSource.Token)
                    .ForAll(i =>
                    {
                        // && binds tighter than ||, so each null check guards only its own Any
                        // call.
                        if (i.SystemRequirements.SupportedDatabases != null && i.SystemRequirements.SupportedDatabases.Any(d => d == ReleaseManagement.Model.DbVersions.Undetected)
                            || i.SystemRequirements.SupportedOS != null && i.SystemRequirements.SupportedOS.Any(o => o == ReleaseManagement.Model.OsVersions.Undetected))
                        {
                            result = true;
                            logger.Info($"Found 'Undetected' system requirement in cached catalog for {i.Id}:{i.DisplayVersion}, going to download catalog");
                            tokenSource.Cancel();
                        }
                    });
            }
            catch (OperationCanceledException) { /* ignored */ }
            catch (Exception e)
            {
                logger.Error("Error checking for 'Undetected' system requirements", e);
            }
             
            return result;
        }

        /// <summary>
        /// Prefers ConditionallyDownloadProductCatalog's result, then falls back to the cache, but
        /// only when a cached version was read; otherwise it throws
        /// FailedToGetProductCatalogException.
        /// </summary>
        private ProductCatalogWithSource LoadCachedOrRemoteProductCatalog(ProductCatalogVersion cachedCatalogVersion,
            ProductCatalogVersion remoteCatalogVersion)
        {
            ProductCatalogWithSource productCatalogWithSourceWithSource =
                ConditionallyDownloadProductCatalog(cachedCatalogVersion, remoteCatalogVersion);

            if (productCatalogWithSourceWithSource != null)
            {
                return productCatalogWithSourceWithSource;
            }

            if (cachedCatalogVersion != null)
            {
                ProductCatalogWithSource modelWithSource = LoadCachedProductCatalogOrNull();

                if (modelWithSource != null)
                {
                    return modelWithSource;
                }
            }

            logger.Error("Cannot retrieve Product Catalog from any source");
            throw new FailedToGetProductCatalogException();
        }

        /// <summary>
        /// Returns a downloaded or database model, or null when the cache should be used or a
        /// download failed. VersionSecurityException is not caught here; connection and
        /// installer-metadata failures are logged and rethrown, while any other error is logged and
        /// ends in null.
        /// </summary>
        private ProductCatalogWithSource ConditionallyDownloadProductCatalog(ProductCatalogVersion cachedCatalogVersion, ProductCatalogVersion remoteCatalogVersion)
        {
            try
            {
                switch (productCatalogProviderSettings.DownloadCatalogType)
                {
                    case DownloadCatalogType.Download:
                    case DownloadCatalogType.ForceDownload:
                    {
                        //we should download actual PC if CacheFile is not found (manual cache deleting)
                        if (cachedCatalogVersion != null
                            && (cuSessionChecker.IsCuSessionActive()
                            || !configurationWizardProvider.IsConfigurationWizardCompleted()))
                        {
                            logger.Debug("There is active CU session or CW is not completed, cached PC will be used");
                            break;
                        }
                        return GetModelForMandatoryVersionMetadata(remoteCatalogVersion);
                    }
                    case DownloadCatalogType.NoDownload:
                    {
                        // A scalability engine in NoDownload mode reads the database first and
                        // downloads only if that returns null.
                        if (serverRoleProvider.InstallationRole.IsScalabilityEngine)
                        {
                            ProductCatalogModel productCatalogModel = databaseCatalogProvider.Value.GetProductCatalogModel();
                            if (productCatalogModel != null)
                            {
                                return new ProductCatalogWithSource(productCatalogModel, false);
                            }
                            return GetModelForMandatoryVersionMetadata(remoteCatalogVersion);
                        }
                        // Other roles in NoDownload mode clear the auto-update version, mark the
                        // check done and fall back to the cache.
                        SkipAutoUpdate();
                        break;
                    }
                    default:
                        // This exception matches the catch below, so an unknown mode is only
                        // logged and yields null.
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception e) when (!(e is VersionSecurityException))
            {
                logger.ErrorFormat("Product catalog download failed. {0}", e);
                if (e is MainPollerConnectionFailedException || e is CannotGetInstallerMetadataException)
                {
                    throw;
                }
            }
            return null;
        }        

        /// <summary>
        /// Starts an auto-update only when the catalog offers a newer installer and the host does
        /// not run as version 1.0.0.0. Otherwise it records the current version as checked.
        /// Example: app 2.1 and catalog 2.2 configure the update; app 2.2 and catalog 2.2 only mark
        /// it checked.
        /// </summary>
        private void ConfigureAutoUpdateIfNeeded(InstallerMetadata latestFalconMetadata)
        {
            if (latestFalconMetadata != null && latestFalconMetadata.Version > hostConfiguration.AppVersion && hostConfiguration.AppVersion != new Version("1.0.0.0"))
            {
                autoUpdateInstallationSession.ConfigureAutoupdate(latestFalconMetadata);
            }
            else
            {
                hostConfiguration.AutoUpdate.Metadata.Version = hostConfiguration.AppVersion;
                hostConfiguration.AutoUpdate.IsChecked.Set();
            }
        }

        /// <summary>
        /// Unlike the no-update case, the version is set to null here rather than the current app
        /// version.
        /// </summary>
        private void SkipAutoUpdate()
        {
            hostConfiguration.AutoUpdate.Metadata.Version = null;
            hostConfiguration.AutoUpdate.IsChecked.Set();
        }

        /// <summary>
        /// Picks the highest-version RTM entry on the default branch for the PackageIds.Falcon
        /// package and takes its first installer; with no such entry it returns null.
        /// </summary>
        private InstallerMetadata GetLatestFalconMetadata(ProductCatalogModel model)
        {
            ProductModel falconDefaultBranch = model.Catalog
                .Where(x => x.IsEqual(PackageIds.Falcon) && x.IsDefaultBranch && x.Stage == ReleaseManagement.Model.ProductStage.Rtm)
                .OrderByDescending(x => x.Version)
                .FirstOrDefault();

            InstallerModel falconInstaller = falconDefaultBranch?.Installers.FirstOrDefault();

            return falconDefaultBranch == null ? null : new InstallerMetadata
            {
                Checksum = falconInstaller.Checksum,
                Version = falconDefaultBranch.Version,
                Uri = new Uri(falconInstaller.Repository.AbsoluteUri, UriKind.RelativeOrAbsolute),
            };
        }

        /// <summary>
        /// Any failure from the remote provider is logged and returns null, which callers treat as
        /// an unknown remote version.
        /// </summary>
        private ProductCatalogVersion LoadProductCatalogVersion(ProductCatalogVersion cachedCatalogVersion)
        {
            ProductCatalogVersion version = null;

            try
            {
                version = underlyingCatalogProvider.Value.GetProductCatalogVersion();

                if (cachedCatalogVersion != null)
                {
                    logger.Info($"Cached product catalog version: {cachedCatalogVersion.DataVersion}; schema version: {ProductCatalogModel.SchemaVersion}.");
                }
                else
                {
                    logger.Info("Product catalog was not found in cache");
                }

                logger.Info($"Remote product catalog version: {version?.DataVersion}.");
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Cannot retrieve Product Catalog Version from WebApi. {0}", e);
            }

            return version;
        }

        /// <summary>
        /// Without a known remote version, this asks the remote provider for one first, then
        /// downloads the model for it; failures propagate to ConditionallyDownloadProductCatalog.
        /// </summary>
        private ProductCatalogWithSource GetModelForMandatoryVersionMetadata(ProductCatalogVersion remoteVersion)
        {
            ProductCatalogVersion version = remoteVersion ?? underlyingCatalogProvider.Value.GetProductCatalogVersion();
            return new ProductCatalogWithSource(underlyingCatalogProvider.Value.GetProductCatalogModel(version), false);
        }

        /// <summary>
        /// Stores the model read from the cache in productCatalog as a side effect, so a later call
        /// reuses it instead of reading the cache again; a read failure is logged and returns null.
        /// </summary>
        private ProductCatalogWithSource LoadCachedProductCatalogOrNull()
        {
            try
            {
                if (productCatalog == null)
                {
                    productCatalog = ReadProductCatalogFromCache();
                }
                return new ProductCatalogWithSource(productCatalog, true);
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Cannot read cached Product Catalog. {0}", e);
                return null;
            }
        }

        /// <summary>
        /// True only when the stage provider returns a non-empty stage other than production, in
        /// any letter case.
        /// </summary>
        private bool IsCatalogStageOverriden()
        {
            string stage = catalogStageProvider.GetCatalogStage();
            // Example: an empty stage or "Production" give false, while a recognized stage such as
            // "staging" gives true.
            var isOverriden = !stage.IsNullOrEmpty() && !stage.EqualsIgnoreCase("production");
            logger.InfoFormat("IsCatalogStageOverriden: {0}", isOverriden);
            return isOverriden;
        }

        /// <summary>
        /// Legacy models are never written to the cache. The write is also skipped while an
        /// installation runs in the administration service, and a failed write is only logged as a
        /// warning.
        /// </summary>
        private void CacheProductCatalog(ProductCatalogModel model)
        {
            if (model.Legacy)
            {
                return;
            }

            try
            {
                if (hostConfiguration.IsAdministrationService && InstallationProgressChecker.IsInstallationRunning())
                {
                    logger.Debug($"Skip caching product catalog version: {model.Version}. Installer is running");
                    return;
                }
                persistedProductCatalogProvider.CacheProductCatalog(model);
                logger.Info($"Saved to cache product catalog version: {model.Version}");
            }
            catch (Exception e)
            {
                logger.WarnFormat("Product catalog cache serialization failed,Product Catalog will have to be downloaded from the webagain on next launch. {0}", e);
            }
        }

        /// <summary>
        /// Pairs a model with whether it came from the local cache, which RetrieveProductCatalog
        /// uses to decide whether to write it back.
        /// </summary>
        private class ProductCatalogWithSource
        {
            public ProductCatalogModel ProductCatalogModel { get; }
            public bool IsLoadedFromCache { get; }

            public ProductCatalogWithSource(ProductCatalogModel productCatalogModel, bool isLoadedFromCache)
            {
                // A null model is rejected, so each instance always holds a model.
                Require.NotNull(productCatalogModel, nameof(productCatalogModel));
                ProductCatalogModel = productCatalogModel;
                IsLoadedFromCache = isLoadedFromCache;
            }
        }

    }
}
