/*
 * Answers WCF queries about installed products, packages, features and language, and triggers a
 * product catalog refresh after installation. Installed products come from the local package
 * cache, filtered to products and bundles. Package queries come from the main poller provider and
 * pass a check that the calling installer is not older than the Observability package, or than the
 * application version when that package is absent. A product catalog failure is rethrown as a
 * typed WCF fault.
 */
using System;
using System.Linq;
using System.ServiceModel;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstalledProducts.WCF
{
    /// <summary>
    /// One service instance handles every call and calls may run concurrently, so requests share
    /// this object and its injected dependencies; exception details are included in faults.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, 
        AutomaticSessionShutdown = true, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class InstalledProductsProviderService : IInstalledProductsProviderService 
    {
        private readonly IInstalledPackagesCache installedPackagesCache;
        private readonly IProductLanguageDetector productLanguageDetector;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IMainPollerInstalledProductsProvider mainPollerInstalledProductsProvider;
        private readonly IRefreshService refreshService;

        private readonly ValteMex.Administration.Contract.Logger.ILogger logger;
        private readonly IOptions options;

        public InstalledProductsProviderService(IInstalledPackagesCache installedPackagesCache, IProductLanguageDetector productLanguageDetector, 
            IHostConfiguration hostConfiguration, IMainPollerInstalledProductsProvider mainPollerInstalledProductsProvider,
            IRefreshService refreshService, Func<Type, ValteMex.Administration.Contract.Logger.ILogger> loggerFactory, IOptions options)
        {
            Require.NotNull(installedPackagesCache, "installedPackagesCache");
            Require.NotNull(productLanguageDetector, "productLanguageDetector");
            Require.NotNull(hostConfiguration, "hostConfiguration");
            Require.NotNull(mainPollerInstalledProductsProvider, "mainPollerInstalledProductsProvider");
            Require.NotNull(refreshService, "refreshService");
            Require.NotNull(options, "options");

            this.installedPackagesCache = installedPackagesCache;
            this.productLanguageDetector = productLanguageDetector;
            this.hostConfiguration = hostConfiguration;
            this.mainPollerInstalledProductsProvider = mainPollerInstalledProductsProvider;
            this.refreshService = refreshService;
            this.options = options;

            logger = loggerFactory(GetType());
        }

        public PackageReference[] GetInstalledProducts()
        {
            try
            {
                logger.Info("Getting installed products requested");

                var installedProducts = installedPackagesCache.GetInstalledPackages()
                    .Where(x => x.Type.IsProductOrBundle())
                    .Select(item => item.ToPackageReference()).ToArray();

                logger.Debug("Returning installed products");

                return installedProducts;
            }
            catch (FailedToGetProductCatalogException e)
            {
                logger.Warn("Getting installed products failed", e);
                // Only FailedToGetProductCatalogException becomes a typed fault here; any other
                // exception leaves the method unwrapped.
                throw new FaultException<FailedToGetProductCatalogException>(e);
            }
        }

        public PackageReference[] GetInstalledPackages(Version clientInstallerVersion)
        {
            // GetInstalledPackages and GetCurrentlyInstalledPackages differ only in which provider
            // method supplies the packages, and both go through the same compatibility check.
            return GetPackages(clientInstallerVersion, () => mainPollerInstalledProductsProvider.GetProducts());
        }

        public PackageReference[] GetCurrentlyInstalledPackages(Version clientInstallerVersion)
        {
            return GetPackages(clientInstallerVersion, () => mainPollerInstalledProductsProvider.GetInstalledProducts());
        }
        public string[] GetInstalledFeatures()
        {
            return mainPollerInstalledProductsProvider.GetFeatures().ToArrayIfNeeded();
        }

        public void RefreshAfterInstallation()
        {
            logger.Debug("RefreshAfterInstallation started.");
            refreshService.Refresh(RefreshType.ProductCatalog);
            logger.Debug("RefreshAfterInstallation successfully refreshed.");
        }

        public string GetInstalledLanguage()
        {
            return productLanguageDetector.GetInstalledProductsLocale();
        }

        private PackageReference[] GetPackages(Version clientInstallerVersion, Func<PackageReference[]> getProducts)
        {
            logger.Info(string.Format("Getting installed packages requested for installer version: {0}", clientInstallerVersion));

            try
            {
                var packages = getProducts();
                // Among packages named Observability, ignoring case, the highest version wins;
                // when there is none, the check falls back to the application version.
                var observabilityPackage = packages
                    .Where(p => p.Name.EqualsIgnoreCase("Observability"))
                    .OrderByDescending(p => p.Version)
                    .FirstOrDefault();
                logger.Debug($"Checking if Falcon:{clientInstallerVersion} is compatible with SWA:{hostConfiguration.AppVersion} and Observability:{observabilityPackage?.Version}");
                // The check runs after the packages are fetched. Its IncompatibleVersionsException
                // fault is not caught by the catch below, so it reaches the client as thrown.
                EnsureInstallerVersionIsCompatible(clientInstallerVersion, observabilityPackage != null ? observabilityPackage.Version : hostConfiguration.AppVersion);

                logger.Debug("Returning installed packages");
                return packages;
            }
            catch (FailedToGetProductCatalogException e)
            {
                logger.Warn(string.Format("Getting installed packages failed for installer version: {0}", clientInstallerVersion), e);
                throw new FaultException<FailedToGetProductCatalogException>(e);
            }
        }

        private void EnsureInstallerVersionIsCompatible(Version clientInstallerVersion, Version appVersion)
        {
            // The dev flag skips the check entirely, even when the installer version is null.
            if (options.DevFlags.HasFlag(DevFlags.IgnoreCompatibilityCheck))
            {
                logger.Info("Checking installer compatibility skipped because of dev flag option.");
                return;
            }

            // Passes only when the installer version is at least the reference version: 2.1
            // against 2.0 passes, while 2.0 against 2.1 and a null installer version both throw.
            if (!(clientInstallerVersion != null && clientInstallerVersion >= appVersion))
            {
                throw new FaultException<IncompatibleVersionsException>(
                    new IncompatibleVersionsException(),
                        "This version of the Installer is not compatible with the service installed on the Primary ValteMex Platform Server. To continue - download a compatible version of the Installer.");
            }
        }
    }
}
