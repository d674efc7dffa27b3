/*
 * Declares a lookup of Windows Installer patch installations for the product with the given
 * product code.
 */
using System;
using System.Collections.Generic;
using Microsoft.Deployment.WindowsInstaller;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IInstalledPatchesDetector
	{
		IEnumerable<PatchInstallation> GetInstalledPatches(Guid productCode);
	}
}
