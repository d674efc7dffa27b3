/*
 * Fetches and caches two package lists from the main poller over service proxies: installed
 * packages and currently installed packages, both for this host's app version. Each property
 * clears both caches when the main poller host name differs from the one recorded at the last
 * successful fetch. It then fills its own cache under a lock shared by all instances. Before a
 * fetch, a scalability engine outside a CU session asks the main poller to refresh. Failures
 * become MainPollerConnectionFailedException or VersionSecurityException, and a Colllection
 * refresh clears cached state through Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Security;

using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Common.Utils;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class MainPollerPackagesDetector : Common.Installer.IMainPollerPackagesDetector, IResetable
    {
        /// <summary>
        /// Static, so fetches are serialized across every instance, not just within one.
        /// </summary>
        static readonly object packagesLock = new object();
        readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        readonly ITranslator translator;
        readonly IHostConfiguration hostConfiguration;
        readonly IInstallationSession installationSession;
        readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory;
        readonly ICuSessionChecker cuSessionChecker;
        readonly ILogger logger;

        IReadOnlyList<PackageReference> packages;
        IReadOnlyList<PackageReference> installedPackages;
        /// <summary>
        /// Host name used by the last successful fetch; null before any fetch and after Reset.
        /// </summary>
        string mainPollerHostName;

        public MainPollerPackagesDetector(
            IRefreshService refreshService,
            IInstallationSession installationSession,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory,
            IMainPollerHostNameProvider mainPollerHostNameProvider,
            Func<Type, ILogger> loggerFactory,
            ITranslator translator,
            IHostConfiguration hostConfiguration,
            ICuSessionChecker cuSessionChecker)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(swAdminInternalProxyFactory, nameof(swAdminInternalProxyFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(cuSessionChecker, nameof(cuSessionChecker));

            this.installationSession = installationSession;
            this.swAdminInternalProxyFactory = swAdminInternalProxyFactory;
            this.logger = loggerFactory(GetType());
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.translator = translator;
            this.hostConfiguration = hostConfiguration;
            this.cuSessionChecker = cuSessionChecker;

            // Registers this instance so the refresh service can call Reset.
            refreshService.Subscribe(this);
        }

        public IReadOnlyList<PackageReference> Packages
        {
            get
            {
                // A changed main poller host invalidates both lists, as they share the host name;
                // mainPollerHostName is only set after a successful fetch.
                if (mainPollerHostName != mainPollerHostNameProvider.GetMainPollerHostName())
                {
                    packages = null;
                    installedPackages = null;
                }

                // Double-checked locking: the unlocked test skips the lock once the list is
                // filled, and the inner test stops a thread that waited on the lock from fetching
                // again.
                if (packages == null)
                {
                    lock (packagesLock)
                    {
                        if (packages == null)
                        {
                            packages = GetPackages(ProductsOnMain);
                            return packages;
                        }
                    }
                }

                return packages;
            }
        }

        public IReadOnlyList<PackageReference> InstalledPackages
        {
            get
            {
                // Same invalidation as in Packages, so after a host change, reading either
                // property drops both lists.
                if (mainPollerHostName != mainPollerHostNameProvider.GetMainPollerHostName())
                {
                    packages = null;
                    installedPackages = null;
                }

                if (installedPackages == null)
                {
                    lock (packagesLock)
                    {
                        if (installedPackages == null)
                        {
                            installedPackages = GetPackages(OnlyInstalledProductsOnMain);
                            return installedPackages;
                        }
                    }
                }

                return installedPackages;
            }
        }

        /// <summary>
        /// A missing installation role counts as not a scalability engine.
        /// </summary>
        public bool IsScalabilityEngine => installationSession.InstallationRole?.IsScalabilityEngine == true;

        IReadOnlyList<PackageReference> GetPackages(Func<IReadOnlyList<PackageReference>> getPackagesFunc)
        {
            try
            {
                // Runs inside the try, so a failed refresh on the main poller is mapped the same
                // way as a failed read.
                ResetInstalledProductsCacheOnMainPoller();
                return getPackagesFunc();
            }
            catch (MessageSecurityException ex)
            {
                // At this point mainPollerHostName still holds the host of the last successful
                // fetch, or null, because the failed fetch never stored the new one.
                throw VersionSecurityException.CreateException(translator, mainPollerHostName);
            }
            catch (FaultException<FailedToGetProductCatalogException> ex)
            {
                // Every failure branch except the security one marks the auto-update check as done
                // before throwing.
                hostConfiguration.AutoUpdate.IsChecked.Set();
                logger.Warn("Failed to get product catalog from Valtemex.Administration Service installed on primary Orion server.");
                throw new MainPollerConnectionFailedException(translator.Translate("The Product Catalog file is missing on the primary ValteMex Platform server. Run the installer on the primary ValteMex Platform server, and then rerun the installer on this new server."));
            }
            catch (Exception ex)
            {
                // The message is lower-cased first, so "No Endpoint" and "no endpoint" both match.
                if (ex.Message.ToLowerInvariant().Contains("no endpoint"))
                {
                    hostConfiguration.AutoUpdate.IsChecked.Set();
                    logger.Warn("There is no Valtemex.Administration Service installed on primary Orion server.", ex);
                    throw new MainPollerConnectionFailedException(
                        translator.Translate(
                            "Connection to the primary ValteMex Platform server failed due to incompatible ValteMex component versions. Run the latest installer on your primary ValteMex Platform server to check for incompatible versions and install the latest ValteMex hotfixes."));
                }

                hostConfiguration.AutoUpdate.IsChecked.Set();
                logger.Error("Cannot get packages from main poller", ex);
                // This also wraps the empty-host exception from CheckMainPollerConnection,
                // producing "Cannot get packages from main poller. Cannot connect to main poller -
                // the hostname is empty."
                throw new MainPollerConnectionFailedException($"Cannot get packages from main poller. {ex?.Message}", ex);
            }
        }

        IReadOnlyList<PackageReference> OnlyInstalledProductsOnMain()
        {
            var tempHostName = CheckMainPollerConnection();

            using (var productProvider = swAdminInternalProxyFactory.CreateInstalledProductsProviderServiceProxy())
            {
                // ProductsOnMain below is the same except that it calls GetInstalledPackages
                // instead of GetCurrentlyInstalledPackages.
                var productsOnMain = productProvider.GetCurrentlyInstalledPackages(hostConfiguration.AppVersion);
                LogProducts(productsOnMain, tempHostName);

                // The host is recorded only after the fetch and logging succeed, so the getters'
                // host check always refers to the list actually cached; a failure leaves the
                // previous value.
                mainPollerHostName = tempHostName;
                return productsOnMain;
            }
        }

        IReadOnlyList<PackageReference> ProductsOnMain()
        {
            var tempHostName = CheckMainPollerConnection();

            using (var productProvider = swAdminInternalProxyFactory.CreateInstalledProductsProviderServiceProxy())
            {
                var productsOnMain = productProvider.GetInstalledPackages(hostConfiguration.AppVersion);
                LogProducts(productsOnMain, tempHostName);

                mainPollerHostName = tempHostName;
                return productsOnMain;
            }
        }

        void ResetInstalledProductsCacheOnMainPoller()
        {
            // The main poller is asked to refresh only by a scalability engine with no CU session
            // active; otherwise the list is read as it stands.
            if (cuSessionChecker.IsCuSessionActive() || !IsScalabilityEngine)
            {
                return;
            }

            using (var productProvider = swAdminInternalProxyFactory.CreateInstalledProductsProviderServiceProxy())
            {
                productProvider.RefreshAfterInstallation();
            }
        }

        void LogProducts(PackageReference[] productsOnMain, string tempHostName)
        {
            // Builds "Name: Version" pairs joined by ", ", or "[Empty collection]" when the main
            // poller returns no packages.
            var installedProducts = productsOnMain.Any()
                ? string.Join(", ", productsOnMain.Select(x => $"{x.Name}: {x.Version}").ToArray())
                : "[Empty collection]";

            logger.Info($"Products installed on Main Poller (IP address - {tempHostName}): {installedProducts}");
        }

        string CheckMainPollerConnection()
        {
            // Only checks that the provider returns a non-blank host name; no connection is
            // attempted here.
            var tempHostName = mainPollerHostNameProvider.GetMainPollerHostName();

            if (string.IsNullOrWhiteSpace(tempHostName))
            {
                logger.Warn("Cannot connect to main poller - the hostname is empty.");
                throw new MainPollerConnectionFailedException("Cannot connect to main poller - the hostname is empty.");
            }

            return tempHostName;
        }

        public void Reset(RefreshType type)
        {
            // Other refresh types are ignored. installedPackages is not cleared directly, but with
            // mainPollerHostName null, the next read of either property sees a mismatch against
            // any non-null host and drops both lists.
            if (type == RefreshType.Colllection)
            {
                mainPollerHostName = null;
                packages = null;
            }
        }
    }
}
