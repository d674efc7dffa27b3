/*
 * Declares a validity check on an upgrade code paired with a product name.
 */
using System;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IRelatedProductsValidator
	{
		bool IsValid(Guid upgradeCode, string productName);
	}
}
