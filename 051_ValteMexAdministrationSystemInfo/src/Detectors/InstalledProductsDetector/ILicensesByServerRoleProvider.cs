/*
 * Declares a license source that returns either all licenses or only product and bundle licenses,
 * and checks whether a product ever had a license within a given set.
 */
using System.Collections.Generic;

using ValteMex.Licensing.Gen4.Models;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface ILicensesByServerRoleProvider
	{
		bool CheckIfEverHadLicenseForProduct(ProductModel productModel, IEnumerable<Contract.ObjectModel.LicenseDetailModel> licenses);

		IEnumerable<Contract.ObjectModel.LicenseDetailModel> GetAllLicenses();

		IEnumerable<Contract.ObjectModel.LicenseDetailModel> GetProductAndBundleLicenses();
	}
}
