/*
 * Converts the installed-package state between an XDocument and in-memory objects.
 * LoadCurrentState deserializes the root into the XML model classes, parses each artifact, root
 * and dependency group into private implementations, and wraps them in CurrentState.
 * SaveCurrentState goes the other way: it flattens package infos, roots and groups into the model
 * and serializes it under a new document. Versions are written with Version.ToString and read back
 * with the Version constructor or Version.Parse. Version intervals are written with ToText and
 * read with VersionInterval.Parse, so both directions must stay matched.
 */
using ValteMex.Packaging.Contract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Packaging.Contract.State;

namespace ValteMex.Packaging.Core.State.Artifacts
{
    public class ArtifactManager
    {
        public IInstalledPackageProvider LoadCurrentState(XDocument xdoc)
        {
            // Each list is used without a null check, so any list the deserializer leaves null
            // makes the matching Select throw.
            var allArtifacts = XmlCleanSerializer<AllArtifactsSection>.CreateForOrionNamespaces().Deserialize(xdoc.Root);
            // ToArray parses the artifacts now, but roots and groups stay deferred Select queries.
            // Their parse errors appear only when CurrentState enumerates them, and they are
            // parsed again on every enumeration.
            var packages = allArtifacts.Artifacts.Select(ParseArtifact).ToArray();
            var roots = allArtifacts.Roots.Select(ParseArtifactRoot);
            var dependencyGroups = allArtifacts.DependencyGroups.Select(ParseDependencyGroup);

            return new CurrentState(packages, roots, dependencyGroups);
        }

        public XDocument SaveCurrentState(IEnumerable<IInstalledPackageInfo> installedPackages,
            IEnumerable<IPackageIdentifier> roots, IEnumerable<IPackageDependencyGroup> dependencyGroups)
        {
            var xmlModel = new AllArtifactsSection();

            // Each input sequence is enumerated once here, and the serializer output becomes the
            // document's only root element.
            xmlModel.Artifacts = installedPackages.Select(ToArtifact).ToList();
            xmlModel.DependencyGroups = ToArtifactDependencyGroups(dependencyGroups).ToList();
            xmlModel.Roots = ToArtifactRoots(roots).ToList();

            var artifactsSection = XmlCleanSerializer<AllArtifactsSection>.CreateForOrionNamespaces().Serialize(xmlModel);
            var xdoc = new XDocument();
            xdoc.Add(artifactsSection);

            return xdoc;
        }

        public IInstalledPackageProvider EmptyCurrentState()
        {
            return new CurrentState(Enumerable.Empty<IInstalledPackageInfo>(), Enumerable.Empty<IPackageIdentifier>(),
                Enumerable.Empty<IPackageDependencyGroup>());
        }

        private Artifact ToArtifact(IInstalledPackageInfo packageInfo)
        {
            // One dependencies element is written per IConstraints entry, which keeps the grouping
            // that ParseArtifact rebuilds.
            var model = new Artifact
            {
                Id = packageInfo.PackageId.Value,
                Version = packageInfo.Version.ToString(),
                DataPacks = packageInfo.DeployedDataPackPaths.ToList(),
                Dependencies = packageInfo.Constraints.Select(ToArtifactDependency).ToList()
            };

            return model;
        }

        private ArtifactDependencies ToArtifactDependency(IConstraints deps)
        {
            var conflicts = deps.ConflictedPackages.Select(ToArtifactPackageSpec);
            var requires = deps.RequiredPackages.Select(ToArtifactPackageSpec);
            var model = new ArtifactDependencies
            {
                Conflicts = conflicts.ToList(),
                Requires = requires.ToList()
            };
            return model;
        }

        private ArtifactPackageSpec ToArtifactPackageSpec(IPackageSpec spec)
        {
            // ToText output must be readable by VersionInterval.Parse in ParseArtifactSpec, or the
            // saved state cannot be loaded again.
            return new ArtifactPackageSpec
            {
                PackageId = spec.PackageId.Value,
                Versions = spec.VersionInterval.ToText()
            };
        }

        private IEnumerable<ArtifactDependencyGroup> ToArtifactDependencyGroups(
            IEnumerable<IPackageDependencyGroup> dependencyGroups)
        {
            return dependencyGroups.Select(ToDependencyGroup).ToArray();
        }

        private ArtifactDependencyGroup ToDependencyGroup(IPackageDependencyGroup dependencyGroup)
        {
            var model = new ArtifactDependencyGroup();
            model.Packages = new List<ArtifactDependencyGroupItem>();
            foreach (var item in dependencyGroup.Packages)
            {
                // Item1 is written as the index attribute and Item2 as id and version, the reverse
                // of ParseDependencyGroupItem.
                var itemModel = new ArtifactDependencyGroupItem
                {
                    Index = item.Item1,
                    Id = item.Item2.PackageId.Value,
                    Version = item.Item2.Version.ToString()
                };
                model.Packages.Add(itemModel);
            }
            return model;
        }

        private IEnumerable<ArtifactRootSpec> ToArtifactRoots(IEnumerable<IPackageIdentifier> roots)
        {
            return roots.Select(item => new ArtifactRootSpec
            {
                PackageId = item.PackageId.Value,
                Version = item.Version.ToString()
            }).ToArray();
        }

        private IPackageDependencyGroup ParseDependencyGroup(ArtifactDependencyGroup dependencyGroup)
        {
            var parsedElements = dependencyGroup.Packages.Select(ParseDependencyGroupItem).ToArray();
            return new DependencyGroup
            {
                Packages = parsedElements
            };
        }

        private Tuple<int, IPackageIdentifier> ParseDependencyGroupItem(ArtifactDependencyGroupItem item)
        {
            var packageId = new PackageID(item.Id);
            // The Version constructor needs two to four numeric parts. For example, "1.2.3" gives
            // 1.2.3 with revision -1 and prints back as "1.2.3", while "1" or null throws.
            var version = new Version(item.Version);
            IPackageIdentifier packageIdentifier = new PackageIdentifier(packageId, version);
            return Tuple.Create(item.Index, packageIdentifier);
        }

        private IPackageIdentifier ParseArtifactRoot(ArtifactRootSpec packageSpec)
        {
            // Version.Parse accepts the same two-to-four-part strings as the constructor used in
            // the other parse methods.
            var version = global::System.Version.Parse(packageSpec.Version);
            return new PackageIdentifier(new PackageID(packageSpec.PackageId), version);
        }

        private IInstalledPackageInfo ParseArtifact(Artifact artifact)
        {
            var packageId = new PackageID(artifact.Id);
            var version = new Version(artifact.Version);
            // The deserialized list is reused as the package's path sequence rather than copied.
            var deployedDataPackPaths = artifact.DataPacks;
            var constraints = artifact.Dependencies.Select(ParseArtifactDependencies).ToArray();
            return new InstalledPackage
            {
                PackageId = packageId,
                Version = version,
                DeployedDataPackPaths = deployedDataPackPaths,
                Constraints = constraints
            };
        }

        private IConstraints ParseArtifactDependencies(ArtifactDependencies dependencies)
        {
            var conflicts = dependencies.Conflicts.Select(ParseArtifactSpec).ToArray();
            var requires = dependencies.Requires.Select(ParseArtifactSpec).ToArray();
            // The arguments are required packages first, then conflicts; swapping them would
            // quietly exchange the two lists on every load.
            return new Constraints(requires, conflicts);
        }

        private IPackageSpec ParseArtifactSpec(ArtifactPackageSpec packageSpec)
        {
            var versionInterval = VersionInterval.Parse(packageSpec.Versions);
            return new PackageSpec(new PackageID(packageSpec.PackageId), versionInterval);
        }


        /// <summary>
        /// Holds each group entry as an index paired with a package identifier.
        /// </summary>
        private class DependencyGroup : IPackageDependencyGroup
        {
            public IEnumerable<Tuple<int, IPackageIdentifier>> Packages { get; set; }
        }

        private class InstalledPackage : IInstalledPackageInfo
        {
            public PackageID PackageId { get; set; }

            public Version Version { get; set;}

            public IEnumerable<string> DeployedDataPackPaths { get; set; }
            public IEnumerable<IConstraints> Constraints { get; set; }

            /// <summary>
            /// Joins the id text and version text with a comma and a space.
            /// </summary>
            public override string ToString()
            {
                return PackageId.ToString() + ", " + Version.ToString();
            }
        }

        /// <summary>
        /// A read-only view over the sequences it was given. It neither copies nor materializes
        /// them, so deferred roots and groups from LoadCurrentState are evaluated again on each
        /// call.
        /// </summary>
        private class CurrentState : IInstalledPackageProvider
        {
            private readonly IEnumerable<IInstalledPackageInfo> packages;
            private readonly IEnumerable<IPackageIdentifier> roots;
            private readonly IEnumerable<IPackageDependencyGroup> dependencyGroups;

            public CurrentState(IEnumerable<IInstalledPackageInfo> installedPackages,
                IEnumerable<IPackageIdentifier> roots, IEnumerable<IPackageDependencyGroup> dependencyGroups)
            {
                this.packages = installedPackages;
                this.roots = roots;
                this.dependencyGroups = dependencyGroups;
            }

            public bool IsInstalled(IPackageIdentifier package)
            {
                // A package counts as installed only if an entry has both an equal id and an equal
                // version; a different version of the same id does not match.
                return packages.Any(item =>
                    package.PackageId == item.PackageId && package.Version == item.Version);
            }

            public Maybe<IPackageIdentifier> GetInstalledPackage(PackageID packageId)
            {
                // Matches by id only. SingleOrDefault throws if two entries share an id, such as
                // two versions of one package, and None is returned when nothing matches.
                var package = packages.SingleOrDefault(item => item.PackageId == packageId);
                if (package != null)
                {
                    return Maybe.Some<IPackageIdentifier>(package);
                }
                return Maybe.None<IPackageIdentifier>();
            }

            public IEnumerable<IInstalledPackageInfo> GetAllInstalled()
            {
                return packages;
            }

            public IEnumerable<IPackageIdentifier> GetInstalledRoots()
            {
                return roots;
            }

            public IEnumerable<IPackageDependencyGroup> GetDependencyGroups()
            {
                return this.dependencyGroups;
            }

            public override string ToString()
            {
                // Count enumerates both sequences, so deferred roots are parsed again each time.
                return "Installed packages: " + packages.Count() + " Roots: " + roots.Count();
            }
        }
    }
}
