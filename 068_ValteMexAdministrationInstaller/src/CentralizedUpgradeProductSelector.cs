/*
 * Decides which products the main poller should target in a centralized upgrade and stores them
 * through the session values provider. Targets come either straight from a caller-supplied package
 * array or from the install-and-update state. From the state, the applicable update of each
 * installed product is combined with every product selected for installation. The combined list is
 * then extended by the installed packages appender before it is stored.
 */
using JetBrains.Annotations;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Installer.Utils;
using ValteMex.ReleaseManagement.Model;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.Installer
{
	public class CentralizedUpgradeProductSelector : ICentralizedUpgradeProductSelector
	{
		private readonly IInstallationSessionValuesProvider installationSessionValuesProvider;
        private readonly IInstalledPackagesAppender installedPackagesAppender;

		public CentralizedUpgradeProductSelector([NotNull] IInstallationSessionValuesProvider installationSessionValuesProvider, [NotNull] IInstalledPackagesAppender installedPackagesAppender)
        {
            Require.NotNull(installationSessionValuesProvider, "installationSessionValuesProvider");
            Require.NotNull(installedPackagesAppender, "installedPackagesAppender");

            this.installationSessionValuesProvider = installationSessionValuesProvider;
            this.installedPackagesAppender = installedPackagesAppender;
        }
		public void SetMainPollerTargetProducts(PackageReference[] packages)
		{
			this.installationSessionValuesProvider.SetMainPollerTargetProducts(packages);
		}

		public void SetSelectedProductsAsMainPollerTargetProduct(InstallAndUpdateState state)
		{
			// This sequence is lazy and is evaluated only once, by the ToArray call below.
			var applicableUpdates = GetApplicableUpdates(state);

			var products = state.ProductsAvailableToInstall.Where(x => x.IsSelected).Select(selection => selection.ToSelectedProduct());

			// Updates come first, followed by the selected new products, and no duplicates are
			// removed here. Example: one installed product with an update plus two selected
			// products give three entries before extension.
			var targetProducts = applicableUpdates.Concat(products).ToArray();
			var mainPollerTargetProductsToInstall = this.installedPackagesAppender.ExtendPackagesWithInstalledProducts(targetProducts);
			this.installationSessionValuesProvider.SetMainPollerTargetProducts(mainPollerTargetProductsToInstall);
		}

		/// <summary>
		/// Installed products without an applicable update are dropped, and each remaining update
		/// becomes a SelectedProduct built from its id and version.
		/// </summary>
		private static IEnumerable<SelectedProduct> GetApplicableUpdates(InstallAndUpdateState state)
		{
			return state.InstalledProducts
				.Select(installedProduct => installedProduct.ApplicableUpdate)
				.WhereNotNull()
				.Select(update => new SelectedProduct(update.Id, update.Version));
		}
	}
}
