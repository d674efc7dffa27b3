/*
 * Declares a detector that returns installed products as a read-only list of product models.
 */
using System.Collections.Generic;

using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IInstalledModulesMsiDetector
	{
		IReadOnlyList<ProductModel> DetectInstalledProducts();
	}
}
