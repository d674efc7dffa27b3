/*
 * Declares a lookup that picks the product model matching a Windows Installer product code.
 */
using System;

using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IMsiModuleProductModelSelector
	{
		ProductModel SelectProductModel(Guid productCode);
	}
}
