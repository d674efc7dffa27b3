/*
 * Looks up packages by ID: an installed check, one package's info, or all installed packages.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.PackageManager
{
    public interface IPackageManager
    {
        bool IsPackageInstalled(string packageId);

        PackageInfo GetPackageInfo(string packageId);

	    IEnumerable<PackageInfo> GetInstalledPackages();
    }
}
