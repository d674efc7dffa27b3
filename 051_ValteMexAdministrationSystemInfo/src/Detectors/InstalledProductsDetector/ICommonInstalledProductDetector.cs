using System.Collections.Generic;

using Microsoft.Deployment.WindowsInstaller;

using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Orion.Licensing;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface ICommonInstalledProductDetector
	{
		/// <summary>
		/// Gets the custom products this instance.
		/// </summary>
		/// <param name="detectedValidModules">The detected valid modules.</param>
		/// <param name="productId">Product identifier.</param>
		/// <param name="requirementId">Requirement identifier.</param>
		/// <param name="expiredProductDetector">Checks if product expired.</param>
		/// <returns>Zero, one or more custom products.</returns>
		IEnumerable<ProductModel> GetCustomProducts(IEnumerable<ProductModel> detectedValidModules, string productId, string requirementId, IExpiredProductDetector expiredProductDetector);
	}
}
