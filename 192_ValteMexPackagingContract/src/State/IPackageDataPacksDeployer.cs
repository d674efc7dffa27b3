/*
 * Deploys the data packs described by a context and returns info on the installed packages, with
 * or without a progress reporter.
 */
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.State
{
	public interface IPackageDataPacksDeployer
	{
		IEnumerable<IInstalledPackageInfo> Deploy(PackageDataPacksDeployContext packageDataPacksDeployContext);
		IEnumerable<IInstalledPackageInfo> Deploy(PackageDataPacksDeployContext packageDataPacksDeployContext, IProgressReporter progressReporter);
	}
}
