/*
 * Declares a detector that returns installed modules as a read-only list of OrionModule entries.
 */
using System.Collections.Generic;

using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IInstalledModulesFileDetector
	{
		IReadOnlyList<OrionModule> DetectInstalledModules();
	}
}
