/*
 * Declares a detector that derives custom product models, any number of them, from the modules
 * already detected as valid.
 */
using System.Collections.Generic;

using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IInstalledProductCustomDetector
	{
		IEnumerable<ProductModel> GetCustomProducts(IEnumerable<ProductModel> detectedValidModules);
	}
}
