/*
 * Builds the install chain model. It first creates items for the full package path with its
 * requirements. It then appends items for installed components that have an automatic update
 * available, that are required by the selected or installed products and whose product id is not
 * already in the chain; these are marked as installed. The catalog passed in resolves the selected
 * products, the requirements provider expands requirements, and the current setup info supplies
 * installed products and components.
 */
using ValteMex.Administration.DataProviders;
using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.UpdatePathResolver
{
    public partial class InstallChainCreator : IInstallChainCreator
    {
        private readonly IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory;
        private readonly ICurrentSetupInfo currentSetupInfo;
        private readonly IRequirementsProvider requirementsProvider;
        private readonly IInstallChainItemProvider installChainItemProvider;
        private readonly ILogger logger;

        public InstallChainCreator(IInstallChainItemProvider installChainItemProvider, IRequirementsProvider requirementsProvider, IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory, ICurrentSetupInfo currentSetupInfo, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installChainItemProvider, nameof(installChainItemProvider));
            this.installChainItemProvider = installChainItemProvider;

            Require.NotNull(requirementsProvider, nameof(requirementsProvider));
            this.requirementsProvider = requirementsProvider;

            Require.NotNull(productCatalogQueryProviderFactory, nameof(productCatalogQueryProviderFactory));
            this.productCatalogQueryProviderFactory = productCatalogQueryProviderFactory;

            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            this.currentSetupInfo = currentSetupInfo;

            Require.NotNull(loggerFactory, nameof(loggerFactory));
            // The logger is created for the runtime type of the instance.
            this.logger = loggerFactory.Invoke(GetType());
        }
        
        /// <summary>
        /// Converges FullPackagePath and AlreadyInstalledComponents
        /// <remarks>
        /// Installers of already installed components that are required by the target products but are not part of
        /// FullPackagePath are appended to the install chain and marked as installed. This way we are certain the install
        /// chain is not missing anything required and we don't download any product installers twice.
        /// </remarks>
        /// </summary>
        public InstallChainModel CreateInstallChain(ProductModel[] fullPackagePath, SelectedProduct[] selectedProducts, ProductModel[] catalog)
        {
            // The chain is held as an array because the next step searches it once per candidate
            // component.
            var installChain = CreateInstallChainWithRequirements(fullPackagePath).ToArrayIfNeeded();
            // The extras depend on the chain: a component is skipped when its product id is
            // already in it.
            var alreadyInstalledRequiredComponents = GetAlreadyInstalledRequiredComponents(selectedProducts, installChain, catalog);

            var model = new InstallChainModel {InstallChain = installChain};
            // The debug log records the chain before the already installed components are
            // appended.
            logger.Debug($"Calculated full install chain: {model}");
            
            // Package path items stay first, and the extra items follow in their own order.
            model.InstallChain = model.InstallChain.Concat(alreadyInstalledRequiredComponents).ToArray();

            return model;
        }
        private bool IsInCurrentSetup(ProductModel productToInstall) => this.currentSetupInfo.Products.Any(productToInstall.Id);

        private IEnumerable<InstallChainItem> GetAlreadyInstalledRequiredComponents(IEnumerable<SelectedProduct> selectedProducts, InstallChainItem[] installChain, ProductModel[] catalog)
        {
            // The query provider is built over the catalog given by the caller, so selected
            // products are resolved against that catalog.
            var productCatalogQueryProvider = productCatalogQueryProviderFactory.Create(catalog);
            // Requirements are gathered for the selected products, each found by id and version,
            // together with the products already installed, so an installed product's needs are
            // kept too.
            var targetProductsRequirements = requirementsProvider.GetAllRequirements(
                selectedProducts.Select(x => productCatalogQueryProvider.Find(x.ProductId, x.Version)).Union(currentSetupInfo.Products)
            );

            // Components without an available automatic update never enter the chain through this
            // path.
            var installedComponents = currentSetupInfo.Components.Where(x => x.IsAutomaticUpdateAvailable);

            // collect IC's requirements for each installed product
            var details = CreateInstallChain(installedComponents)
                .Distinct()
                .Select((item) =>
                {
                    // Presence is checked by product id only, so any version already in the chain
                    // counts.
                    var exist = installChain.Any(x => x.ProductId == item.ProductId);
                    // A requirement counts only if both the product id and the version match.
                    var required = targetProductsRequirements.Any(requirement => requirement.IsEqual(item.ProductId, item.ProductVersion));
                    // Example: installed component A 1.0 is required and absent from the chain, so
                    // it is added; if the chain already holds A 2.0, it is skipped.
                    var shouldDownload = !exist && required;
                    return new {InstallChainItem = item, exist, required, shouldDownload};
                })
                .ToList();

            // Every candidate is logged with its outcome, not only the ones that get added.
            if (details.Any())
                logger.Info($"Adding to install chain items to download installers for already installed components that may be needed to perform SE installation\n{string.Join("\n", details.Select(item => $"\t{item.InstallChainItem.ProductId}:{item.InstallChainItem.ProductVersion} {item.InstallChainItem.InstallerName} - " + (item.shouldDownload ? "added" : "skipped")))}");

            // ToList runs the query once here, so IsInstalled is set exactly on the returned items
            // before they are appended.
            return details.Where(item => item.shouldDownload).Select(x =>
            {
                x.InstallChainItem.IsInstalled = true;
                return x.InstallChainItem;
            }).ToList();
        }

        /// <summary>
        /// Each product can yield several items, which SelectMany flattens in product order.
        /// </summary>
        private IEnumerable<InstallChainItem> CreateInstallChain(IEnumerable<ProductModel> productPath) =>
            productPath.SelectMany(x => this.installChainItemProvider.GetInstallChainItem(x, false));
    }
}
