/*
 * Decides whether the remote product catalog offers newer versions of the products in a pre-staged
 * install-and-upgrade plan, and stores the answer in the installation session values. Check runs
 * its guard clauses first. GetUpdatesAvailableStatus then narrows the remote catalog to the plan's
 * products through MatchCatalogToPreStagedProducts. It calls IsAnyProductUpdateAvailable for
 * upgrades, using the hotfix-only rule when the plan's mode asks for it, and then for fresh
 * installs, where any higher version counts. The stored status carries the session's stage-change
 * time.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.DataProviders.WebApi;
using ValteMex.Administration.Installer;
using InstallationSession = ValteMex.Administration.Contract.AdminService.Session.InstallationSession;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.ProductCatalog
{
    public class PreStagedFilesUpdatesChecker : IPreStagedFilesUpdatesChecker
    {
        /// <summary>
        /// Source of the remote catalog; each check reads both its current catalog version and the
        /// model for that version.
        /// </summary>
        private readonly IMainPollerProductCatalogProvider remoteCatalogProvider;
        private readonly IInstallationSessionValuesProvider installationSessionValuesProvider;
        /// <summary>
        /// Decides which catalog stages count; a product whose stage it rejects is never reported
        /// as newer.
        /// </summary>
        private readonly IProductStageFilter productStageFilter;
        private readonly ILogger log;

        public PreStagedFilesUpdatesChecker(IMainPollerProductCatalogProvider remoteCatalogProvider,
                                            IInstallationSessionValuesProvider installationSessionValuesProvider,
                                            IProductStageFilter productStageFilter,
                                            ILoggerFactory loggerFactory)
        {
            this.remoteCatalogProvider = remoteCatalogProvider;
            this.installationSessionValuesProvider = installationSessionValuesProvider;
            this.productStageFilter = productStageFilter;
            log = loggerFactory.Create(this);
        }

        /// <summary>
        /// Returns without writing anything when a stored status already reports a newer version,
        /// when pre-staging is inactive, or when no plan is stored. Otherwise it overwrites the
        /// stored status, even with a result that found nothing newer.
        /// </summary>
        public void Check(InstallationSession session)
        {
            log.Debug("Pre-staged file updates checker starts");

            UpdatesAvailableStatus updatesAvailableStatus = installationSessionValuesProvider.GetUpdatesAvailableStatus();

            // A stored status that found nothing newer does not count as cached, so the check runs
            // again until a newer version is seen.
            if (updatesAvailableStatus != null && updatesAvailableStatus.IsNewerVersionExists)
            {
                log.Debug("Cached result exists - skip check");

                return;
            }

            if (!session.IsPreStagingActive())
            {
                log.Debug("Pre-staging is not active - skip check");

                return;
            }

            InstallAndUpgradePlan installUpgradePlan = installationSessionValuesProvider.GetInstallUpgradePlan();

            if (installUpgradePlan == null)
            {
                log.Debug("Can't get pre-staged product list - skip check");

                return;
            }

            UpdatesAvailableStatus newStatus = GetUpdatesAvailableStatus(session, installUpgradePlan);

            installationSessionValuesProvider.SetUpdatesAvailableStatus(newStatus);
        }

        /// <summary>
        /// Upgrades are tested first and the method returns on the first hit; installs are tested
        /// only when no upgrade qualifies. The status starts from the session's StageChangedOn, so
        /// the stored result carries the time the staged files last changed.
        /// </summary>
        private UpdatesAvailableStatus GetUpdatesAvailableStatus(InstallationSession session, InstallAndUpgradePlan upgradePlan)
        {
            UpdatesAvailableStatus newStatus = new UpdatesAvailableStatus { FilesPreStagedDate = session.StageChangedOn };

            ProductModel[] filteredCatalogProducts = MatchCatalogToPreStagedProducts(upgradePlan);

            bool isHotfixUpgrade = upgradePlan.UpdateMode == UpdateMode.HotfixOnly;

            List<ProductListItem> otherProducts = new List<ProductListItem>();
            // Upgrade entries are compared by the version of their applicable update, not the
            // installed version, so only catalog versions above the staged update count.
            otherProducts.AddRange(upgradePlan.ProductsToUpgrade.Select(x => new ProductListItem { Id = x.Id, Version = x.ApplicableUpdate.Version }));

            if (IsAnyProductUpdateAvailable(filteredCatalogProducts, otherProducts, isHotfixUpgrade))
            {
                newStatus.IsNewerVersionExists = true;

                return newStatus;
            }

            // Products to install are compared against any higher version, even when the plan is
            // in hotfix-only mode.
            if (IsAnyProductUpdateAvailable(filteredCatalogProducts, upgradePlan.ProductsToInstall, false))
            {
                newStatus.IsNewerVersionExists = true;

                return newStatus;
            }

            log.Debug("Newer version for pre-staged products was not found");

            return newStatus;
        }

        /// <summary>
        /// Collects ids from both plan lists and keeps catalog entries that have a listed id, a
        /// stage the filter allows and the default branch. A duplicate id does no harm because the
        /// list is only used for lookups.
        /// </summary>
        private ProductModel[] MatchCatalogToPreStagedProducts(InstallAndUpgradePlan upgradePlan)
        {
            List<string> preStagedProductsIds = new List<string>();

            preStagedProductsIds.AddRange(upgradePlan.ProductsToInstall.Select(x => x.Id));
            preStagedProductsIds.AddRange(upgradePlan.ProductsToUpgrade.Select(x => x.Id));

            // The catalog model is fetched for the version the remote provider currently reports.
            return remoteCatalogProvider
                .GetProductCatalogModel(remoteCatalogProvider.GetProductCatalogVersion())
                .Catalog
                .Where(p => preStagedProductsIds.Contains(p.Id) && productStageFilter.Allow(p.Stage) && p.IsDefaultBranch)
                .ToArrayIfNeeded();
        }

        /// <summary>
        /// Returns true at the first staged product that has a matching catalog entry above its
        /// version, and logs the first such entry. An empty staged list yields false.
        /// </summary>
        private bool IsAnyProductUpdateAvailable(ICollection<ProductModel> fromCatalogProducts, ICollection<ProductListItem> preStagedProducts, bool hotfixesOnly)
        {
            foreach (var preStaged in preStagedProducts)
            {
                // System.Version throws on a malformed or null string, and the exception is not
                // caught here.
                Version preStagedVersion = new Version(preStaged.Version);

                // The query is lazy, so Any and First each enumerate the filtered catalog again.
                var newerProductInfo = hotfixesOnly
                    ? fromCatalogProducts
                        .Where(x => x.Id == preStaged.Id && IsHotfixOf(preStagedVersion, x.Version))
                    : fromCatalogProducts
                        .Where(x => x.Id == preStaged.Id && x.Version > preStagedVersion);

                if (newerProductInfo.Any())
                {
                    log.Debug($"Found newer version for product {preStaged.Id}:{preStaged.Version} - {newerProductInfo.First().Version} ");

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A hotfix keeps the major and minor parts equal and is strictly higher. From 2.1.0,
        /// version 2.1.3 qualifies, while 2.2.0 and 2.1.0 do not.
        /// </summary>
        private static bool IsHotfixOf(Version fromVersion, Version toVersion)
        {
            return (fromVersion.Major == toVersion.Major)
                && (fromVersion.Minor == toVersion.Minor)
                && (toVersion > fromVersion);
        }
    }
}
