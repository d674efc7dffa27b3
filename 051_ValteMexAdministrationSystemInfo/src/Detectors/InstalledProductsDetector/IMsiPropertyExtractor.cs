/*
 * Declares a lookup of the product codes that belong to one upgrade code.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IMsiPropertyExtractor
	{
		IEnumerable<Guid> GetProductCodes(Guid upgradeCode);
	}
}
