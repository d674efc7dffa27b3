/*
 * Declares two ways to extend a package list with installed products, starting either from
 * selected products or from an existing install chain; both return package reference arrays.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Installer.Utils
{
    public interface IInstalledPackagesAppender
    {
        PackageReference[] ExtendPackagesWithInstalledProducts(IEnumerable<SelectedProduct> packages);

        PackageReference[] ExtendInstallChainWithInstalledProducts(IEnumerable<PackageReference> installChain);
    }
}
