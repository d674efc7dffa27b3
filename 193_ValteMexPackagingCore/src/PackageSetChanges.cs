using System;
using System.Collections.Generic;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// The changes that bring the installed packages to PackageSet, the resolved set.
    /// </summary>
    public sealed class PackageSetChanges : IPackageSetChanges
    {
        public IPackageSet PackageSet { get; set; }

        public IEnumerable<IPackageIdentifier> WithoutChange { get; set; }

        public IEnumerable<IPackageIdentifier> ToInstall { get; set; }

        public IEnumerable<IPackageIdentifier> ToUninstall { get; set; }

        public IEnumerable<Tuple<IPackageIdentifier, IPackageIdentifier>> ToUpgrade { get; set; }

        public IEnumerable<Tuple<IPackageIdentifier, IPackageIdentifier>> ToDowngrade { get; set; }
    }
}
