using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Installer.Utils
{
    /// <summary>
    /// Component that adds already installed packages to package table for checking service dependecies state
    /// </summary>
    public class InstalledPackagesAppender : IInstalledPackagesAppender
    {
        private readonly IInstalledPackagesCache installedPackagesCache;
        private readonly IUpdatePathResolver updatePathResolver;

        /// <summary>
        /// Creates and initializes new instance of <see cref="InstalledPackagesAppender"/>
        /// </summary>
        /// <param name="installedPackagesCache">The cache mechanism for installed packages</param>
        /// <param name="updatePathResolver">The component used for resolving update path</param>
        public InstalledPackagesAppender(IInstalledPackagesCache installedPackagesCache, IUpdatePathResolver updatePathResolver)
        {
            Require.NotNull(installedPackagesCache, "installedPackagesCache");
            Require.NotNull(updatePathResolver, "updatePathResolver");
            this.installedPackagesCache = installedPackagesCache;
            this.updatePathResolver = updatePathResolver;
        }

        /// <remarks>
        /// This method will create collection of unique package references from parameter <paramref name="packages"/> and from
        /// installed packages cached on target server. If package with same name is included in both collections,
        /// then only one package (with highest version) will be used.
        /// </remarks>
        /// <inheritdoc />
        public PackageReference[] ExtendPackagesWithInstalledProducts(IEnumerable<SelectedProduct> packages)
        {
            var installChain = GetInstallChain(packages);
            var installed = installedPackagesCache.GetInstalledPackages().Select(package => package.ToPackageReference());

            // Installer-chain entries come before installed ones, so OrderByDescending being a
            // stable sort keeps the chain's reference when a name ties on version.
            return SelectHighestVersions(installChain.Concat(installed));
        }

        /// <remarks>
        /// This method will create collection of unique package references from parameter <paramref name="installChain"/> and from
        /// installed packages cached on target server. If package with same name is included in both collections,
        /// then only one package (with highest version) will be used.
        /// </remarks>
        /// <inheritdoc />
        public PackageReference[] ExtendInstallChainWithInstalledProducts(IEnumerable<PackageReference> installChain)
        {
            // The installed packages are read from the cache on each call, so changes to the cache
            // between calls show up in the result.
            var installed = installedPackagesCache.GetInstalledPackages().Select(package => package.ToPackageReference());

            return SelectHighestVersions(installChain.Concat(installed));
        }

        /// <summary>
        /// Grouping is by Name with the default string comparer, so names that differ only in case
        /// stay separate entries. For example, chain A 2.0 plus installed A 1.5 and B 1.0 gives A
        /// 2.0 and B 1.0.
        /// </summary>
        private static PackageReference[] SelectHighestVersions(IEnumerable<PackageReference> packages)
        {
            return packages // for case two packages with same name and different version are used, highest version will be used
                .GroupBy(package => package.Name)
                .Select(group => group.OrderByDescending(item => item.Version).First())
                .ToArray();
        }

        private IEnumerable<PackageReference> GetInstallChain(IEnumerable<SelectedProduct> applicableUpdates)
        {
            // An empty exclusion list and a token that cannot be cancelled are passed, so this
            // call always resolves the whole chain for the selected products.
            return updatePathResolver.GetInstallChain(applicableUpdates, new string[0], default(CancellationToken)).InstallChain.ToPackageReferences();
        }
    }
}
