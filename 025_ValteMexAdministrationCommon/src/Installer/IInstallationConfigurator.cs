using System.Collections.Generic;
using System.Threading;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    ///     Acquire information about products
    /// </summary>
    public interface IInstallationConfigurator
    {
        /// <summary>
        /// These members all read from the same chain that InstallChain exposes.
        /// </summary>
        IReadOnlyList<ProductWithUpdatesModel> GetCurrentSetupUpgradeOptions();
        /// <summary>
        /// Both overloads take an optional token, which defaults to none so the call cannot be
        /// cancelled.
        /// </summary>
        IReadOnlyList<InstallChainItem> GetAllStepsForProductDeployment(CancellationToken token = default(CancellationToken));
        /// <summary>
        /// This overload works from the given selection rather than from SelectedProducts.
        /// </summary>
        IReadOnlyList<InstallChainItem> GetAllStepsForProductDeployment(IReadOnlyCollection<SelectedProduct> selectedProducts, CancellationToken token = default(CancellationToken));

        /// <summary>
        /// Exposed read-only, so change the selection through the Select, Remove and Clear methods.
        /// </summary>
        IReadOnlyCollection<SelectedProduct> SelectedProducts { get; }
        /// <summary>
        /// Unlike SelectedProducts, this list can be replaced directly through its setter.
        /// </summary>
        List<SelectedProduct> ProductsAvailableToInstall { get; set; }

        /// <summary>
        ///     Contain ordered list of InstallChainItems to install.
        /// </summary>
        IReadOnlyList<InstallChainItem> InstallChain { get; }

        /// <summary>
        /// Cached InstallChain will be cleared;
        /// </summary>
        void ClearInstallChainCache();

        /// <summary>
        ///     Add product to update to collection of product model.
        /// </summary>
        void AddProductManualSelection(
            string productId, System.Version productVersion, string displayVersion, string productName,
            bool productToUpdate);

        /// <summary>
        /// Takes params, so it can be called with no products at all.
        /// </summary>
        void SelectProducts(params SelectedProduct[] products);

        /// <summary>
        /// Takes params, so an empty call passes an empty feature list.
        /// </summary>
        void RecalculateChainWithFeatures(params string[] features);


        /// <summary>
        ///     Clear the collection of products.
        ///     You have to call this method in many cases after uninstall operation.
        /// </summary>
        void ClearSelectedProducts();

        /// <summary>
        /// Removes the selection whose product id matches the given id.
        /// </summary>
        void RemoveProductSelection(string id);

        /// <summary>
        /// Replaces the system-selected products with the given collection.
        /// </summary>
        void UpdateSystemSelectedProducts(IReadOnlyCollection<SelectedProduct> products);

        /// <summary>
        /// The parameterless overload takes no cancellation token.
        /// </summary>
        UpdatePathCalculationState CalculateUpdateState();

        /// <summary>
        /// The overloads that take a token can be cancelled.
        /// </summary>
        UpdatePathCalculationState CalculateUpdateState(IReadOnlyCollection<ProductListItem> productsAvailableToInstall, CancellationToken token);
        UpdatePathCalculationState CalculateUpdateState(ProductWithUpdatesModel additionalUpdate, IReadOnlyCollection<ProductListItem> productsAvailableToInstall, CancellationToken token);

        /// <summary>
        /// Tells whether the configurator is ready to produce a chain.
        /// </summary>
        bool IsConfigured { get; }

        /// <summary>
        /// The overload without arguments has no chain passed in, while the other checks the chain
        /// it is given.
        /// </summary>
        bool IsAutomaticInstallPossible();

        void RemoveBundleProductsFromSelection();

        bool IsAutomaticInstallPossible(IEnumerable<InstallChainItem> installChain);

        /// <summary>
        /// Adds the features installed on the main server to the selection.
        /// </summary>
        void SelectFeaturesInstalledOnMain();
    }
}
