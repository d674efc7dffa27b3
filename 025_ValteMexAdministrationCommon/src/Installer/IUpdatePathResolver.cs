using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;

namespace ValteMex.Administration.Common.Installer
{
    public interface IUpdatePathResolver
    {
        /// <summary>
        /// Lists the upgrade options for the products already installed.
        /// </summary>
        IEnumerable<ProductWithUpdatesModel> GetCurrentSetupUpgradeOptions();

        /// <summary>
        /// Feature names are used to extend the chain built for the selected products.
        /// </summary>
        InstallChainModel GetInstallChain(IEnumerable<SelectedProduct> selectedProducts, IEnumerable<string> namesOfFeaturesToInstall, CancellationToken token = default(CancellationToken));

        /// <summary>
        /// Creates install chain from new or preselected packages reading existing installation state from release archives (no Orion database access).
        /// </summary>
        /// <param name="packages">packages in new state to install</param>
        /// <param name="namesOfFeaturesToInstall">package features to install</param>
        InstallChainModel GetInstallChain(IEnumerable<ValteMex.ReleaseManagement.Model.PackageReference> packages, IEnumerable<string> namesOfFeaturesToInstall);

        /// <summary>
        /// The token defaults to none, so the calculation cannot be cancelled unless one is passed.
        /// </summary>
        UpdatePathCalculationState CalculateUpdateState(IReadOnlyCollection<SelectedProduct> selectedProducts, IReadOnlyCollection<string> selectedFeatures, CancellationToken token = default(CancellationToken));
    }
}
