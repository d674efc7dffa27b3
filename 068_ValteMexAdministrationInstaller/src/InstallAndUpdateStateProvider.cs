/*
 * Works out what the installer should offer on this machine: products that can be freshly
 * installed, applicable product and hotfix updates, and whether an upgrade is allowed at all.
 * CalculateInstallAndUpdateState first rejects unsupported starting points, then looks up a base
 * catalog package and branches. With nothing installed, that package is added as a manual
 * selection before recalculating; otherwise only catalog packages that are not installed are
 * offered. Both branches end in RecalculateUpdateProductsSelection, which asks the installation
 * configurator for the update state, writes the resulting product selection back into it, prunes
 * messages and maps everything into an InstallAndUpdateState. The installer session and the SOC
 * flag are captured once in the constructor and read by later calls, while the configurator's
 * selection is changed by these calls and read back when suggested updates are built.
 */
namespace ValteMex.Administration.Installer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Administration.Common;
    using Administration.Common.Installer;
    using Administration.Common.ObjectModel;
    using Administration.Common.Options;
    using Administration.Contract.Installer;
    using Administration.Contract.Installer.Session;
    using Administration.Contract.Installer.Session.ProductConfiguration;
    using Administration.Contract.Installer.i18n;
    using Administration.Contract.ObjectModel.ProductConfiguration;
    using Administration.Contract.Utils;
    using Administration.Contract.Utils.Extensions;
    using Administration.DataProviders;
    using Administration.Installer.Utils;
    using Administration.Installer.WebApi.Models;
    using Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
    using Administration.UpdateEngine;
    using Orion.Core.Common;
    using ProductCatalog.Model;
    using ProductCatalogModel = ProductCatalog.Model.ProductModel;

    /// <summary>
    /// Holds no per-call state apart from the session and SOC flag captured at construction, so its
    /// answers follow whatever the session and configurator hold when a method is called.
    /// </summary>
    public class InstallAndUpdateStateProvider : IInstallAndUpdateStateProvider
    {
        /// <summary>
        /// Catalog ids dropped from the fresh-install list unless a product with the same id is
        /// already installed; ExcludeProductsIfNotInstalled matches them case-insensitively.
        /// </summary>
        private static readonly string[] productsToSkipOnFresh =
        {
            "NOM", "ACM", "VMANWITHVMWAREEVENTS"
        };

        private readonly IInstallationConfigurator installationConfigurator;
        private readonly IOipIdCollector oipIdCollector;
        private readonly IInstallationSession session;
        private readonly IMainPollerPackagesDetector mainPollerPackagesDetector;
        private readonly IDisplayVersionFormatter displayVersionFormatter;
        private readonly IFilteredCatalogPackagesProvider filteredCatalogPackagesProvider;
        private readonly IApplicableUpdatesFilter applicableUpdatesFilter;
        private readonly IUpdatePathResolver updatePathResolver;
        private readonly IOptions options;
        private readonly IProductDescriptionProvider productDescriptionProvider;
        private readonly ILegacyModulesDetector legacyModulesDetector;
        private readonly ITranslator translator;
        private readonly IInstallerVersionRegistryStore installerVersionRegistryStore;

        /// <summary>
        /// Read once from the registry at construction. It is copied into most returned states and
        /// compared with options.IsSoc to block upgrades that would switch between the two setups.
        /// </summary>
        private readonly bool _isSocInstalled;

        public InstallAndUpdateStateProvider(
            IInstallationConfigurator installationConfigurator,
            IOipIdCollector oipIdCollector,
            ISessionStore sessionStore,
            IMainPollerPackagesDetector mainPollerPackagesDetector,
            IDisplayVersionFormatter displayVersionFormatter,
            IFilteredCatalogPackagesProvider filteredCatalogPackagesProvider,
            IApplicableUpdatesFilter applicableUpdatesFilter,
            IUpdatePathResolver updatePathResolver,
            IOptions options,
            IProductDescriptionProvider productDescriptionProvider,
            ILegacyModulesDetector legacyModulesDetector,
            ITranslator translator,
            IInstallerVersionRegistryStore installerVersionRegistryStore)
        {
            Require.NotNull(installationConfigurator, "installationConfigurator");
            Require.NotNull(oipIdCollector, "oipIdCollector");
            Require.NotNull(sessionStore, "sessionStore");
            Require.NotNull(mainPollerPackagesDetector, "mainPollerPackagesDetector");
            Require.NotNull(displayVersionFormatter, "displayVersionFormatter");
            Require.NotNull(filteredCatalogPackagesProvider, "filteredCatalogPackagesProvider");
            Require.NotNull(applicableUpdatesFilter, "applicableUpdatesFilter");
            Require.NotNull(updatePathResolver, "updatePathResolver");
            Require.NotNull(options, "options");
            Require.NotNull(productDescriptionProvider, "productDescriptionProvider");
            Require.NotNull(legacyModulesDetector, "legacyModulesDetector");
            Require.NotNull(translator, "translator");

            this.installationConfigurator = installationConfigurator;
            this.oipIdCollector = oipIdCollector;
            this.mainPollerPackagesDetector = mainPollerPackagesDetector;
            this.displayVersionFormatter = displayVersionFormatter;
            this.filteredCatalogPackagesProvider = filteredCatalogPackagesProvider;
            this.applicableUpdatesFilter = applicableUpdatesFilter;
            this.updatePathResolver = updatePathResolver;
            this.options = options;
            this.productDescriptionProvider = productDescriptionProvider;
            this.legacyModulesDetector = legacyModulesDetector;
            this.translator = translator;
            this.installerVersionRegistryStore = installerVersionRegistryStore;

            this._isSocInstalled = RegistrySettings.IsSocInstalled();
            // The session is fetched once; later reads of session.InstalledProducts see whatever
            // that session object holds at the time of each call.
            session = sessionStore.GetInstallerSession();
        }

        public ApplicableUpdatesAndEvaluations CalculateApplicableUpdatesAndEvaluations()
        {
            // Each update path contributes its ApplicableUpdates, flattened into one candidate
            // list that both update filters below share.
            var updatePaths = updatePathResolver.GetCurrentSetupUpgradeOptions();
            var updateCandidates = new List<IUpdateCandidate>();
            updatePaths.ForEach(x => updateCandidates.AddRange(x.ApplicableUpdates));

            var installedProducts = session.InstalledProducts.ToList();

            var products = filteredCatalogPackagesProvider.AllPackages;
            var allPossibleProductsToInstall = ToProductListItems(products);

            // Only Id is filled on these stub products because exclusion compares ids alone.
            // OrderBy places items with IsHidden false before those with true, and being a stable
            // sort it keeps catalog order within each group.
            allPossibleProductsToInstall = ExcludeProductsIfNotInstalled(productsToSkipOnFresh, allPossibleProductsToInstall, installedProducts.Select(p => new InstalledProduct() { Id = p.Id }).ToArray())
                .OrderBy(el => el.IsHidden)
                .ToArray();

            // Hotfix and product updates are split from the same installed list and candidate pool
            // by the filter; ToList materialises each so the result does not re-run the filter on
            // enumeration.
            var hotfixApplicableUpdates = applicableUpdatesFilter.GetHotfixApplicableUpdates(installedProducts, updateCandidates).ToList();
            var productApplicableUpdates = applicableUpdatesFilter.GetProductApplicableUpdates(installedProducts, updateCandidates).ToList();

            var evaluations = new ApplicableUpdatesAndEvaluations()
            {
                ProductsAvailableToInstall = allPossibleProductsToInstall,
                ProductHotfixUpdates = hotfixApplicableUpdates,
                ProductUpdates = productApplicableUpdates
            };

            return evaluations;
        }

        public InstallAndUpdateState CalculateInstallAndUpdateState(
            InstallAndUpdateStateParameters parameters,
            CancellationToken token)
        {
            // This exit happens before the session is read and before OIP ids are collected.
            if (!legacyModulesDetector.IsUpgradeFromLegacyPlatformSupported())
            {
                return new InstallAndUpdateState()
                {
                    ProductsSetupStatus = ProductsSetupStatus.NotSupported,
                    Message = translator.Translate("Upgrading from this version is not supported. You must have version 2020.2.1 or later to upgrade to the current version.")
                };
            }

            var installedProducts = session.InstalledProducts.ToList();

            var result = new InstallAndUpdateState()
            {
                IsSocInstalled = this._isSocInstalled
            };
            // Only the first catalog match is used if Find returns several.
            var availableInCatalogObservability = filteredCatalogPackagesProvider.Find("Observability").FirstOrDefault();
            // Without the base package the state is an error with automatic update disabled, but
            // OIP ids are still collected before returning.
            if (availableInCatalogObservability == null)
            {
                result.Status = UpdateInformationStatus.Error;
                result.IsAutomaticUpdatePossible = false;
                this.oipIdCollector.CollectIfNeeded();
                return result;
            }

            // A null or empty installed list is treated as a fresh install. The base package's
            // DisplayVersion is set on the catalog model itself because
            // GetSelectionWithObservabilityForFresh passes that property to the configurator, and
            // every other catalog package is offered alongside it.
            if (installedProducts.IsNullOrEmpty())
            {
                availableInCatalogObservability.DisplayVersion = displayVersionFormatter.GetDisplayVersion(availableInCatalogObservability);
                result.IsAutomaticUpdatePossible = true;
                result = GetSelectionWithObservabilityForFresh(
                    token,
                    ToProductListItems(this.filteredCatalogPackagesProvider.AllPackages.Where(product => !product.Id.Equals(availableInCatalogObservability.Id))),
                    availableInCatalogObservability);
            }
            else
            {
                // A mismatch between the requested option and the registry flag returns
                // NotSupported without collecting OIP ids; which message is shown depends on
                // options.IsSoc.
                if (options.IsSoc != this._isSocInstalled)
                {
                    string message;
                    if (options.IsSoc)
                    {
                        message = translator.Translate("Upgrading Network Collector for ValteMex Observability on a server with ValteMex Hybrid Cloud Observability is not supported.");
                    }
                    else
                    {
                        message = translator.Translate("Upgrading ValteMex Hybrid Cloud Observability on a server with Network Collector for ValteMex Observability is not supported.");
                    }

                    return new InstallAndUpdateState()
                    {
                        ProductsSetupStatus = ProductsSetupStatus.NotSupported,
                        Message = message,
                        IsSocInstalled = this._isSocInstalled
                    };
                }
                // Upgrade is refused only when every installed product compares greater than the
                // catalog version. For example, installed 3.0 and 4.0 against catalog 2.0 is
                // refused, while installed 2.0 and 4.0 continues because 2.0 compares as 0, not
                // greater.
                if (installedProducts.All(x => x.Version.CompareTo(availableInCatalogObservability.Version) > 0))
                {
                    return new InstallAndUpdateState()
                    {
                        ProductsSetupStatus = ProductsSetupStatus.NotSupported,
                        Message = translator.Translate("Upgrading from this version is not supported. Newer version is already installed on this machine.")
                    };
                }

                // Offers only catalog packages whose Id equals no installed product's Id;
                // installed products reach the result through the configurator's update
                // information instead.
                result = RecalculateUpdateProductsSelection(token,
                    ToProductListItems(this.filteredCatalogPackagesProvider.AllPackages.Where(product => !installedProducts.Any(installedProduct => installedProduct.Id.Equals(product.Id)))).AsReadOnly());
            }
            // Reached by both the fresh and the upgrade branch; the early NotSupported returns
            // skip it.
            this.oipIdCollector.CollectIfNeeded();

            return result;
        }

        /// <summary>
        /// Each product carries its installed data plus the suggestion from
        /// GetSuggestedApplicableUpdate, which is null when no newest update exists or the catalog
        /// lacks it.
        /// </summary>
        public InstalledProduct[] ConvertUpdateCandidateToInstalledProducts(UpdateInformation updateInformation)
        {
            return updateInformation.Products
                .Select(product => new InstalledProduct()
                {
                    Id = product.InstalledProduct.Id,
                    Name = product.InstalledProduct.Name,
                    LicenseName = product.InstalledProduct.LicenseName,
                    Version = product.InstalledProduct.Version.ToString(),
                    DisplayVersion = displayVersionFormatter.GetDisplayVersion(product.InstalledProduct),
                    ApplicableUpdate = this.GetSuggestedApplicableUpdate(product),
                    IsProductInMaintenance = product.IsProductInMaintenance,
                    Stage = product.InstalledProduct.Stage
                })
                .ToArrayIfNeeded();
        }

        public async Task<InstallAndUpdateState> CalculateInstallAndUpdateStateAsync(
            InstallAndUpdateStateParameters parameters,
            CancellationToken token)
        {
            // Passing the token to Task.Run means a token cancelled before the work starts yields
            // a cancelled task; the checks inside throw OperationCanceledException before and
            // after the synchronous calculation.
            return await Task.Run(() =>
                {
                    token.ThrowIfCancellationRequested();
                    var result = CalculateInstallAndUpdateState(parameters, token);
                    token.ThrowIfCancellationRequested();
                    return result;
                }, token)
                .ConfigureAwait(false);
        }

        private InstallAndUpdateState GetSelectionWithObservabilityForFresh(
            CancellationToken token,
            IEnumerable<ProductListItem> productsPossibleToInstall,
            ProductCatalogModel observabilityToInstall)
        {
            // The base package is registered as a manual selection before recalculating so that
            // the configurator's update state includes it.
            installationConfigurator.AddProductManualSelection(observabilityToInstall.Id, observabilityToInstall.Version,
                observabilityToInstall.DisplayVersion, observabilityToInstall.Name, false);
            // Union appends the base package to the installable items and drops duplicates using
            // ProductListItem's equality.
            var productListItems = productsPossibleToInstall
                .Union(new[] { observabilityToInstall.ToProductListItem() })
                .ToArrayIfNeeded();
            return RecalculateUpdateProductsSelection(token, productListItems);
        }

        /// <summary>
        /// Example: productNames NOM, ACM and VMANWITHVMWAREEVENTS with installed ids acm gives an
        /// exclusion set of NOM and VMANWITHVMWAREEVENTS, so ACM stays because ids compare
        /// case-insensitively.
        /// </summary>
        private ProductListItem[] ExcludeProductsIfNotInstalled(string[] productNames, IEnumerable<ProductListItem> productsPossibleToInstall, InstalledProduct[] installedProducts)
        {
            var installedProductIdSet = installedProducts
                .ToHashSet(x => x.Id, StringComparer.InvariantCultureIgnoreCase);
            var productToExcludeSet = productNames
                .Where(x => !installedProductIdSet.Contains(x))
                .ToHashSet(x => x, StringComparer.InvariantCultureIgnoreCase);

            return productsPossibleToInstall
                .Where(p => !productToExcludeSet.Contains(p.Id))
                .ToArray();
        }

        private InstallAndUpdateState RecalculateUpdateProductsSelection(
            CancellationToken token,
            IReadOnlyCollection<ProductListItem> productsPossibleToInstall)
        {
            // The configurator decides both the update information and the final list of products
            // available to install; everything below uses that list rather than the one passed in.
            var updatePathState = installationConfigurator.CalculateUpdateState(productsPossibleToInstall, token);
            var updateInformation = updatePathState.UpdateInformation;

            // The selection must be written before ConvertUpdateCandidateToInstalledProducts runs,
            // because GetSuggestedApplicableUpdate reads installationConfigurator.SelectedProducts
            // to set IsSelected and Mandatory.
            this.UpdateProductsSelection(updateInformation, updatePathState.ProductsAvailableToInstall);
            this.RemoveUnnecessaryMessages(updateInformation, updatePathState.ProductsAvailableToInstall);
            // No products gives NotSupported, any product with at least one applicable update
            // gives UpgradeReady, and otherwise the state stays UpToDate.
            var productsSetupStatus = ProductsSetupStatus.UpToDate;
            var message = string.Empty;
            if (!updateInformation.Products.Any())
            {
                productsSetupStatus = ProductsSetupStatus.NotSupported;
            }
            else if (updateInformation.Products.Any(p => p.ApplicableUpdates.Any()))
            {
                productsSetupStatus = ProductsSetupStatus.UpgradeReady;
            }

            return new InstallAndUpdateState()
            {
                Status = updateInformation.Status,
                UpdateMessages = updateInformation.UpdateMessages.ToArrayIfNeeded(),
                InstalledProducts = this.ConvertUpdateCandidateToInstalledProducts(updateInformation),
                IsAutomaticUpdatePossible = installationConfigurator.IsAutomaticInstallPossible(),
                ProductsSetupStatus = productsSetupStatus,
                ProductsAvailableToInstall = updatePathState.ProductsAvailableToInstall,
                Message = message,
                IsSocInstalled = this._isSocInstalled
            };
        }

        /// <summary>
        /// Keeps products that are either available to install or already in the session, converts
        /// each with ToSelectedProduct, hands the list to the configurator and then strips bundle
        /// products from that selection.
        /// </summary>
        private void UpdateProductsSelection(UpdateInformation updateInformation, IEnumerable<ProductListItem> productsPossibleToInstall)
        {
            var selectedProducts = updateInformation.Products
                .Where(x => productsPossibleToInstall.Any(product => product.Id == x.InstalledProduct.Id) ||
                            this.session.InstalledProducts.Any(installedproduct => installedproduct.Id == x.InstalledProduct.Id))
                .Select(this.ToSelectedProduct).ToList();

            installationConfigurator.UpdateSystemSelectedProducts(selectedProducts);
            installationConfigurator.RemoveBundleProductsFromSelection();
        }

        /// <summary>
        /// A message is kept only if some value in its MessageData equals the id of an installable
        /// or installed product, so messages that name no such id are dropped.
        /// </summary>
        private void RemoveUnnecessaryMessages(UpdateInformation updateInformation, IEnumerable<ProductListItem> productsPossibleToInstall)
        {
            updateInformation.UpdateMessages = updateInformation.UpdateMessages.Where(message =>
                productsPossibleToInstall.Any(x => message.MessageData.ContainsValue(x.Id)) ||
                this.session.InstalledProducts.Any(x => message.MessageData.ContainsValue(x.Id))).ToList();
        }

        /// <summary>
        /// With a newest applicable update the selection points at the update's id, version and
        /// name and passes true as the flag after the name; without one it keeps the installed
        /// product's own values and passes false.
        /// </summary>
        private SelectedProduct ToSelectedProduct(ProductWithUpdatesModel installedProduct)
        {
            var update = installedProduct.GetNewestApplicableUpdateOrNull();
            if (update == null)
            {
                return new SelectedProduct(installedProduct.InstalledProduct.Id, installedProduct.InstalledProduct.Version,
                    installedProduct.InstalledProduct.Name, false, false, installedProduct.IsRequiredByProductDependencies, installedProduct.InstalledProduct.DisplayVersion);
            }

            return new SelectedProduct(update.Id, update.Version, update.Name, true, false, installedProduct.IsRequiredByProductDependencies, update.DisplayVersion);
        }

        /// <summary>
        /// Returns null when there is no newest update or the catalog has no package with that id
        /// and version.
        /// </summary>
        private SuggestedApplicableUpdate GetSuggestedApplicableUpdate(ProductWithUpdatesModel product)
        {
            var update = product.GetNewestApplicableUpdateOrNull();
            if (update == null)
            {
                return null;
            }
            var updateProductModel = filteredCatalogPackagesProvider.Find(update.Id, update.Version);

            if (updateProductModel == null)
            {
                return null;
            }

            var selectedProduct = this.installationConfigurator.SelectedProducts.FirstOrDefault(x => x.ProductId.Equals(update.Id, StringComparison.OrdinalIgnoreCase));
            var version = this.installerVersionRegistryStore.GetLatestInstallerVersion();
            // The dots are stripped to compare with the registry's integer installer version, so
            // 1.2.3 becomes 123. A version with non-digit parts or one too long for int makes
            // int.Parse throw.
            var updateVersionValue = int.Parse(update.Version.ToString().Replace(".", string.Empty));

            // When the update matches the latest installer version, the stage and stage number
            // from the registry are set on the catalog model before its display version is
            // formatted below.
            if (version == updateVersionValue)
            {
                var stageParsed = this.installerVersionRegistryStore.GetLatestInstallerProductStage();
                var stageDetails = ProductCatalogModel.ParseStageAndNumber(stageParsed);

                updateProductModel.Stage = stageDetails.Stage;
                updateProductModel.StageNumber = stageDetails.StageNumber;
            }

            // IsSelected is true when the configurator holds a selection with the update's id,
            // compared ignoring case, or when dependencies require the product; Mandatory needs
            // that selection to exist and be mandatory. Stage comes from the update, not from the
            // model adjusted above.
            return new SuggestedApplicableUpdate()
            {
                Id = update.Id,
                Name = update.Name,
                Version = update.Version.ToString(),
                DisplayVersion = displayVersionFormatter.GetDisplayVersion(updateProductModel),
                IsRequiredByProductDependencies = product.IsRequiredByProductDependencies,
                IsSelected = selectedProduct != null || product.IsRequiredByProductDependencies,
                Mandatory = selectedProduct != null && selectedProduct.IsMandatory,
                Stage = update.Stage,
                ReleaseNotes = update.ReleaseNotes ?? string.Empty,
                HighestAvailableVersion = product.HighestAvailableVersion,
                MaintenanceVersionModification = product.MaintenanceVersionModification,
            };
        }

        /// <summary>
        /// The projection is lazy, so each enumeration calls the formatter and description provider
        /// again. Every item starts selected and visible, and IsRequired is the same detector value
        /// for all of them.
        /// </summary>
        private IEnumerable<ProductListItem> ToProductListItems(IEnumerable<ProductCatalogModel> products)
        {
            return products
                .Select(p => new ProductListItem()
                {
                    Id = p.Id,
                    Name = p.Name,
                    Version = p.Version.ToString(),
                    DisplayVersion = displayVersionFormatter.GetDisplayVersion(p),
                    IsSelected = true,
                    ReleaseNotes = p.GetReleaseNotes(),
                    ProductInfo = p.GetProductInfo(),
                    MinimalRequirements = p.GetMinimalRequirementsLink(),
                    ProductDescription = this.productDescriptionProvider.GetDescription(p.Id),
                    Stage = p.Stage,
                    IsRequired = this.mainPollerPackagesDetector.IsScalabilityEngine,
                    IsHidden = false
                });
        }
    }
}
