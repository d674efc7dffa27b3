/*
 * Declares a check of whether a product counts as an expired evaluation, judged against the
 * detected modules and the given license details.
 */
using System.Collections.Generic;

using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IExpiredProductDetector
	{
		bool IsExpiredProductEvaluation(ProductModel productModel, IEnumerable<ProductModel> detectedModules, IEnumerable<LicenseDetailModel> licenses);
	}
}
