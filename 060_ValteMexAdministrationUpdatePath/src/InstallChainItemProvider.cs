/*
 * Turns one catalog product into install chain items: a virtual product becomes a single item
 * converted by TransformToVirtualChainItem, and any other product yields one item per installer
 * that IProductInstallerProvider finds, each carrying the isForUpgrade flag.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
	public class InstallChainItemProvider : IInstallChainItemProvider
	{
		private readonly IProductInstallerProvider productInstallerProvider;
		private readonly IDisplayVersionFormatter displayVersionFormatter;

		public InstallChainItemProvider(IProductInstallerProvider productInstallerProvider, IDisplayVersionFormatter displayVersionFormatter)
		{
			Require.NotNull(productInstallerProvider, "productInstallerProvider");
			Require.NotNull(displayVersionFormatter, "displayVersionFormatter");

			this.productInstallerProvider = productInstallerProvider;
			this.displayVersionFormatter = displayVersionFormatter;
		}

		public IEnumerable<InstallChainItem> GetInstallChainItem(ProductModel productItem, bool isForUpgrade)
		{
			Require.NotNull(productItem, "productItem");

			// Virtual products skip the installer lookup and ignore isForUpgrade.
			if (productItem.IsVirtual)
			{
				var displayVersion = this.displayVersionFormatter.GetDisplayVersion(productItem);
				return new[] { new InstallChainItem(productItem, displayVersion).TransformToVirtualChainItem() };
			}

			// Select is deferred, so the items and their display versions are built only when the
			// returned sequence is enumerated, and again on each enumeration.
			return this.productInstallerProvider.FindInstaller(productItem)
				.Select(installer =>
				{
					var displayVersion = this.displayVersionFormatter.GetDisplayVersion(productItem);
					return new InstallChainItem(productItem, installer, displayVersion, isForUpgrade);
				});
		}
	}
}
