/*
 * Declares legacy platform detection, returning the core version through an out parameter, and an
 * upgrade-support check.
 */
using System;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface ILegacyModulesDetector
	{
		bool IsLegacyOrionPlatformInstalled(out Version coreVersion);

		bool IsUpgradeFromLegacyPlatformSupported();
	}
}
