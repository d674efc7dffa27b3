/*
 * Asks Windows Installer for the patches registered against one product code, for all users and
 * for machine, managed and unmanaged user contexts, in the applied, superseded, obsoleted or
 * registered states.
 */
using System;
using System.Collections.Generic;
using Microsoft.Deployment.WindowsInstaller;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public class InstalledPatchesDetector : IInstalledPatchesDetector
	{
		public IEnumerable<PatchInstallation> GetInstalledPatches(Guid productCode)
		{
			// Format "B" gives the braced GUID form that Windows Installer expects. "s-1-1-0" is
			// the Everyone SID, which the Windows Installer patch enumeration treats as all users.
			return PatchInstallation.GetPatches(null, productCode.ToString("B"), "s-1-1-0", UserContexts.Machine | UserContexts.UserManaged | UserContexts.UserUnmanaged, PatchStates.Applied | PatchStates.Superseded | PatchStates.Obsoleted | PatchStates.Registered);
		}
	}
}
