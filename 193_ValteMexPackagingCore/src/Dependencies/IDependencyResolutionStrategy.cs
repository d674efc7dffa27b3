/*
 * Contract for computing package set changes from a package info provider, available and installed
 * packages, root specs and conflict specs; implementations choose the method.
 */
namespace ValteMex.Packaging.Core.Dependencies
{
    using System.Collections.Generic;
    using ValteMex.Packaging.Contract;

    using Core.Dependencies.ORToolsResolution;

    public interface IDependencyResolutionStrategy
    {
        IPackageSetChanges ResolveDependencies(
            IPackageInfoProvider packageInfoProvider,
            IEnumerable<IPackageInfo> availablePackages,
            IEnumerable<IPackageInfo> installedPackages,
            IEnumerable<IPackageSpec> roots,
            IEnumerable<IPackageSpec> conflicts);
    }
}
