/*
 * Finds identifiers that repeat the same package id and version, and reduces package infos to one
 * entry per id and version.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core.Internal
{
    class PackageConflictDetector
    {
        public IEnumerable<IPackageIdentifier> DetectDuplicatedPackages(IEnumerable<IPackageIdentifier> packageIdentifiers)
        {
            var conflictPackages = new List<IPackageIdentifier>();
            foreach( var packageGroup in packageIdentifiers.GroupBy(item => item.PackageId) )
            {
                // Every member of a repeated version is reported, not just the extras; e.g.
                // (X,1.0), (X,1.0), (X,2.0) yields both 1.0 entries.
                var groupsWithOverlappingVersions = packageGroup.GroupBy(item => item.Version).Where(item => item.Count() > 1);
                conflictPackages.AddRange(groupsWithOverlappingVersions.SelectMany(item => item.ToArray()));
            }
            return conflictPackages;
        }

        public IEnumerable<T> SelectDistinctPackageInfo<T>(IEnumerable<T> packageInfos) where T : IPackageIdentifier
        {
            var dict = new Dictionary<PackageIdentifier, T>();
            foreach( var packageInfo in packageInfos )
            {
                var identifier = new PackageIdentifier(packageInfo.PackageId, packageInfo.Version);
                // The first info seen for an id and version is kept, and later ones with the same
                // key are ignored.
                if( !dict.ContainsKey(identifier) )
                    dict.Add(identifier, packageInfo);
            }
            return dict.Values.ToArray();
        }
    }
}
