using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.State;
using ValteMex.Packaging.Core;
using ValteMex.Packaging.Core.Build;
using ValteMex.Packaging.Core.Dependencies;
using ValteMex.Packaging.Core.State;
using ValteMex.Packaging.Core.State.Artifacts;
using Xunit;

namespace Packaging.Tests
{
    /// <summary>
    /// Does the update engine's part, which is not in the tree: builds a package repository folder
    /// from manifests with the package builder, then resolves and plans an install over it.
    /// </summary>
    public class PackageInstallPlanTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "PackagingTests" + Guid.NewGuid().ToString("N"));
        private readonly string repository;
        private readonly string stateFile;

        public PackageInstallPlanTests()
        {
            repository = Path.Combine(root, "Repository");
            stateFile = Path.Combine(root, "CurrentState.xml");
            Directory.CreateDirectory(repository);

            AddPackage("Core", "1.0");
            AddPackage("Core", "2.0");
            AddPackage("Web", "1.0", "Core", "[2.0,)");
            // No Core 3.0 is available, so Web 2.0 can never be installed.
            AddPackage("Web", "2.0", "Core", "[3.0,)");
            AddPackage("Tools", "1.0");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Writes the package's manifest and builds it into the repository with the package builder.
        /// </summary>
        private void AddPackage(string id, string version, string requiredId = null, string requiredVersions = null, string fileName = null)
        {
            var dependencies = requiredId == null ? "" : $"<dependencies><requires id=\"{requiredId}\" version=\"{requiredVersions}\" /></dependencies>";
            var manifestFile = Path.Combine(root, id + "." + version + ".manifest.xml");
            File.WriteAllText(manifestFile, $"<manifest xmlns=\"{Namespaces.OrionPackagesNamespace}\"><metadata><id>{id}</id><version>{version}</version>{dependencies}</metadata></manifest>");

            new PackageBuilderManager(() => new[] { typeof(PackageBuilder).Assembly }).BuildPackages(repository, root,
                () => new[] { Tuple.Create(manifestFile, fileName == null ? Maybe.None<string>() : Maybe.Some(fileName)) },
                Maybe.None<X509Certificate>(), new Dictionary<string, string>());
        }

        private static IPackageSpec Spec(string id, string versions)
        {
            return new PackageSpec(new PackageID(id), VersionInterval.Parse(versions));
        }

        private UpdateSystemContext Context(IPackageSpec[] roots, IPackageSpec[] conflicts = null)
        {
            return UpdateSystemContext.CreateDefault(stateFile, roots, conflicts ?? new IPackageSpec[0], new Dictionary<string, string>(), repository);
        }

        private static IPackageSetChanges Resolve(UpdateSystemContext context)
        {
            var installed = context.StateManager.LoadCurrentState();
            return new DependencyAnalyzer().ResolveDependencies(installed, context.PackageProvider.GetAllUnverifiedPackages(),
                installed.GetAllInstalled(), context.Roots, context.Conflicts);
        }

        private static string[] Names(IEnumerable<IPackageIdentifier> packages)
        {
            return packages.Select(p => p.PackageId + " " + p.Version).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void InstallPlan_TakesTheNewestRootWhoseRequirementsCanBeMet_AndOrdersItsDependencies()
        {
            var context = Context(new[] { Spec("Web", "[1.0,)") });

            var changes = Resolve(context);

            Assert.Equal(new[] { "Core 2.0", "Web 1.0" }, Names(changes.ToInstall));
            Assert.Empty(changes.ToUninstall);
            Assert.Empty(changes.ToUpgrade);
            var group = Assert.Single(context.PackageSorter.Sort(changes.PackageSet));
            // Operations run in descending order: Core before the Web package that requires it.
            Assert.Equal(new[] { "Core", "Web" }, group.Packages.OrderByDescending(p => p.Item1).Select(p => p.Item2.PackageId.Value));
        }

        [Fact]
        public void Conflict_ExcludesTheNewestVersion()
        {
            var changes = Resolve(Context(new[] { Spec("Core", "[1.0,)") }, new[] { Spec("Core", "[2.0,2.0]") }));

            Assert.Equal(new[] { "Core 1.0" }, Names(changes.ToInstall));
        }

        [Fact]
        public void InclusiveEndBetweenTwoVersions_TakesTheVersionBelowIt()
        {
            Assert.Equal(new[] { "Core 1.0" }, Names(Resolve(Context(new[] { Spec("Core", "[1.0,1.5]") })).ToInstall));
        }

        [Fact]
        public void RootWhoseRequirementIsUnavailable_HasNoPlan()
        {
            Assert.Null(Resolve(Context(new[] { Spec("Web", "[2.0,)") })));
        }

        [Fact]
        public void InstalledVersion_IsKeptUntilARootNeedsANewerOne()
        {
            var context = Context(new[] { Spec("Core", "[1.0,1.0]") });
            var firstPlan = Resolve(context);
            var installed = context.PacksDeployer.Deploy(new PackageDataPacksDeployContext(context.StateManager.LoadCurrentState(), firstPlan,
                context.PackageProvider, null, context.FileSystem));
            new ArtifactManager().SaveCurrentState(installed, firstPlan.ToInstall, Enumerable.Empty<IPackageDependencyGroup>()).Save(stateFile);

            var unchanged = Resolve(Context(new[] { Spec("Core", "[1.0,)") }));
            var upgrade = Resolve(Context(new[] { Spec("Core", "[2.0,)") }));

            Assert.Equal(new[] { "Core 1.0" }, Names(unchanged.WithoutChange));
            Assert.Empty(unchanged.ToUpgrade);
            var step = Assert.Single(upgrade.ToUpgrade);
            Assert.Equal("Core 2.0", step.Item1.PackageId + " " + step.Item1.Version);
            Assert.Equal("Core 1.0", step.Item2.PackageId + " " + step.Item2.Version);
        }

        [Fact]
        public void PackagesThatRequireEachOther_BesideASinglePackage_AreReportedAsACycle()
        {
            AddPackage("A", "1.0", "B", "[1.0,)");
            AddPackage("B", "1.0", "A", "[1.0,)");
            var context = Context(new[] { Spec("A", "[1.0,)"), Spec("Tools", "[1.0,)") });

            var changes = Resolve(context);

            Assert.Throws<InvalidOperationException>(() => context.PackageSorter.Sort(changes.PackageSet));
        }

        [Fact]
        public void RepositoryWithTwoFilesOfOnePackageVersion_IsRefused()
        {
            AddPackage("Tools", "1.0", fileName: "Tools-copy" + Constants.PackageExtension);

            var error = Assert.Throws<InvalidOperationException>(() => Context(new[] { Spec("Tools", "[1.0,)") }));
            Assert.Contains("identical package identifier", error.Message);
        }
    }
}
