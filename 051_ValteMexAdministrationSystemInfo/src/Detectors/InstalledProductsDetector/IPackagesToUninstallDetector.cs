/*
 * Declares a detector that takes references to installed packages and returns the product models
 * whose packages are to be uninstalled.
 */
using System.Collections.Generic;

using ValteMex.ReleaseManagement.Model;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IPackagesToUninstallDetector
	{
		IEnumerable<ProductModel> GetPackagesToUninstall(IEnumerable<PackageReference> installedPackages);
	}
}
