/*
 * Declares a per-product maintenance check keyed by product id, which returns results, or null
 * when it leaves the decision to the caller.
 */
using System.Collections.Generic;

using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.CustomMaintenanceResultCheckers
{
	public interface ICustomMaintenanceResultChecker
	{
		string ProductId { get; }

		IEnumerable<MaintCheckResult> GetCustomMaintenanceResultsOrNull(ProductModel productModel);
	}
}
