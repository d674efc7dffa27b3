/*
 * Declares a matcher that takes a sequence of modules and returns the modules matched to products.
 */
using System.Collections.Generic;

using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IInstalledProductsMatcher
	{
		IEnumerable<OrionModule> MatchProducts(IEnumerable<OrionModule> modules);
	}
}
