using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.State;
using ValteMex.Packaging.Core.Internal;

namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// Groups the packages of a set by their requirements; in each group a package comes before
    /// the packages it requires, and Item1 is its place in the group.
    /// </summary>
    public class PackageSorter : IPackageSorter
    {
        public IEnumerable<IPackageDependencyGroup> Sort(IPackageSet packageSet)
        {
            var linearizer = new GraphLinearizer<PackageIdentifier>();
            var packages = packageSet.GetPackages().Select(ToIdentifier).ToArray();
            var relations = packageSet.GetPackageRelations().Select(item => linearizer.CreateRelation(ToIdentifier(item.Parent), ToIdentifier(item.Child))).ToArray();

            return linearizer.Linearize(packages, relations, null)
                .Select(chain => new DependencyGroup(chain.Items.Select((item, index) => Tuple.Create(index, (IPackageIdentifier)item))))
                .ToArray();
        }

        private static PackageIdentifier ToIdentifier(IPackageIdentifier identifier)
        {
            return new PackageIdentifier(identifier.PackageId, identifier.Version);
        }

        private class DependencyGroup : IPackageDependencyGroup
        {
            public DependencyGroup(IEnumerable<Tuple<int, IPackageIdentifier>> packages)
            {
                Packages = packages.ToArray();
            }

            public IEnumerable<Tuple<int, IPackageIdentifier>> Packages { get; }
        }
    }
}
