using System;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    /// <summary>
    /// Answers compatibility questions for the resolver; when no package fits,
    /// GetMaxCompatibleAndUpgradablePackage returns null rather than throwing.
    /// </summary>
    public interface IProductsCompatibilityChecker
    {
        /// <summary>
        /// Checks the compatibility between 2 packages specified by input.
        /// </summary>
        /// <param name="package1">first package in couple</param>
        /// <param name="package2">second package in couple</param>
        /// <returns>True if the packages are compatible and False if not.</returns>
        bool AreProductsCompatible(ProductModel package1, ProductModel package2);

        /// <summary>
        /// Retrieves the PackageReferenceRange object that contains the range of compatible versions with the selected update for a given product.
        /// </summary>
        /// <param name="selectedUpdate">Selected upgrade package</param>
        /// <param name="productToFind">Product, which the method shall look for in compatible version range</param>
        /// <returns>PackageReferenceRange object that contains min and max bounds of compatible versions.</returns>
        PackageReferenceRange GetProductsCompatibilitiesWith(ProductModel selectedUpdate, ProductModel productToFind);

        /// <summary>
        /// Retrieves the highest package version which is compatible with the provided one, is upgradable (depends on the version of the installed package) and is located in specified package versions bounds.
        /// </summary>
        /// <param name="compatibleToPackage">Highest version compatible package with this provided</param>
        /// <param name="packageId">Package Id which target version has to be found</param>
        /// <param name="packageVersionsBounds">Provides bounds in which the target release has to be located (Item1 - lower bound, Item2 - upper bound)</param>
        /// <returns>the highest package version which is compatible with the provided one, is upgradable or null in case there is no such package.</returns>
        ProductModel GetMaxCompatibleAndUpgradablePackage(ProductModel compatibleToPackage, string packageId, Tuple<Version, Version> packageVersionsBounds);

        /// <summary>
        /// True when the product is compatible with at least one version in the given range.
        /// </summary>
        bool IsProductCompatibleWithAnyVersion(ProductModel product, VersionRange compatibleVersions);

        /// <summary>
        /// Returns newest package within the provided range.
        /// </summary>
        /// <param name="range">Product versions range for product</param>
        /// <returns>Max package for product</returns>
        ProductModel MaxVersionInRange(PackageReferenceRange range);
    }
}
