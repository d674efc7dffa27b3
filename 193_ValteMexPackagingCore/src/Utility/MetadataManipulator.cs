/*
 * Builds XML metadata for packages and their root constraints and writes it into an output folder.
 * Package metadata comes from IPackageInfo objects or from *.opkg files loaded with a no-op
 * variable provider. Each package's constraints are flattened into Id and version-interval string
 * pairs. Root constraint files are read from a folder, merged into one constraint set, and written
 * as Merged.packaging.roots; packages.xml and a copy of the active state file go beside it.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Core.Loaders;
using ValteMex.Packaging.Core.ManifestSections.Metadata;
using ValteMex.Packaging.Core.Plugins;
using ValteMex.Packaging.Contract.Plugins;
using System;

namespace ValteMex.Packaging.Core.Utility
{
    using System.IO;

    public class MetadataManipulator
    {
        public void SaveRootsAndRepositoryData(List<MetadataSection> packageMetadata, List<MetadataDependencies> packageRoots, string activeStateFile, string outputPath)
        {
            // All three outputs go into outputPath, and any existing files there are overwritten
            // (FileMode.Create and File.Copy with overwrite).
            SerializeTestData(packageMetadata, outputPath);
            SerializeMergeRoots(packageRoots, outputPath);
            File.Copy(activeStateFile, Path.Combine(outputPath,Path.GetFileName(activeStateFile)), true);
        }

        public List<MetadataDependencies> GetAllRoots(string packageRootsPath)
        {
            var packageRoots = new List<MetadataDependencies>();
            var serializer = XmlCleanSerializer<MetadataDependencies>.CreateForEmptyNamespaces();
            // Every file directly in the folder is read as a roots file, whatever its extension;
            // subfolders are not searched.
            var rootFiles = Directory.EnumerateFiles(packageRootsPath);
            foreach (var file in rootFiles)
            {
                using (var fileStream = new FileStream(file, FileMode.Open))
                {
                    packageRoots.Add(serializer.DeserializeFromStream(fileStream));
                }
            }

            return packageRoots;
        }

        public void SerializeMergeRoots(List<MetadataDependencies> packageRoots, string outputPath)
        {
            var packageLoader = new PackageRequirementsXmlLoader();
            // Each deserialized roots file is converted to constraints, and the results are merged
            // before writing.
            var mergedRoots = packageLoader.MergeConstraints(packageRoots.Select(item => item.ToContraints()));

            SerializeMergeRoots(mergedRoots, outputPath);
        }

        public void SerializeMergeRoots(IEnumerable<IConstraints> packageRoots, string outputPath)
        {
            var packageLoader = new PackageRequirementsXmlLoader();
            var mergedRoots = packageLoader.MergeConstraints(packageRoots);

            SerializeMergeRoots(mergedRoots, outputPath);
        }

        public void SerializeMergeRoots(IConstraints packageRoots, string outputPath)
        {
            // Both lists start empty, so the written file always has Requires and Conflicts
            // elements, even when there are no constraints.
            var mergedMetadata = new MetadataDependencies() {Requires = new List<MetadataPackageSpec>(), Conflicts = new List<MetadataPackageSpec>() };
            foreach (var requirement in packageRoots.RequiredPackages)
            {
                mergedMetadata.Requires.Add(new MetadataPackageSpec(){Id = requirement.PackageId.ToString(), Version = requirement.VersionInterval.ToString()});
            }

            foreach (var conflict in packageRoots.ConflictedPackages)
            {
                mergedMetadata.Conflicts.Add(new MetadataPackageSpec() {Id = conflict.PackageId.ToString(), Version = conflict.VersionInterval.ToString() });
            }
            var serializer = XmlCleanSerializer<MetadataDependencies>.CreateForEmptyNamespaces();
            // The file name is fixed, so each call replaces the previous merged roots file.
            using (var fileOutStream = new FileStream( Path.Combine(outputPath, "Merged.packaging.roots") , FileMode.Create))
            {
                serializer.SerializeToStream(mergedMetadata, fileOutStream);
            }
        }

        public List<MetadataSection> GetPackageMetadataAndDependencies(string packageFolder)
        {
            var pluginManager = PluginManager < DataPackProviderAttribute, IDataPackProvider >.CreateFromCurrentAssemblies();
            var dummyReplacementHandler = new DummyVarProvider();
            // The dummy provider serves both variable roles, so package contents are loaded
            // without variable substitution.
            var packageContext = new PackageProviderContext(pluginManager.Plugins, dummyReplacementHandler, dummyReplacementHandler);
            List<MetadataSection> packageMetadata = new List<MetadataSection>();
            
            // Only *.opkg files directly in the folder are loaded.
            foreach (var file in Directory.EnumerateFiles(packageFolder, "*.opkg"))
            {
                // The stream is created through a factory, so Package.LoadPackage decides when the
                // file is opened.
                var packageInfo = Package.LoadPackage(() => new FileStream(file, FileMode.Open), packageContext, true).PackageInfo;
                var metaData = CreateMetadataSection(packageInfo);
                packageMetadata.Add(metaData);
            }

            return packageMetadata;
        }

        public List<MetadataSection> GetPackageMetadataAndDependencies(IEnumerable<IPackageInfo> availablePackages)
        {
            List<MetadataSection> packageMetadata = new List<MetadataSection>();
            foreach (var packageInfo in availablePackages)
            {
                var metaData = CreateMetadataSection(packageInfo);
                packageMetadata.Add(metaData);
            }

            return packageMetadata;
        }

        static private MetadataSection CreateMetadataSection(IPackageInfo packageInfo)
        {
            // Each constraint of the package becomes its own dependency entry, so the grouping of
            // requirements and conflicts per constraint is preserved.
            var metaData = new MetadataSection(){Id = packageInfo.PackageId.ToString(), Version = packageInfo.Version.ToString(), Dependencies = new List<MetadataDependencies>()};
            foreach (var constraint in packageInfo.Constraints)
            {
                var dependency = new MetadataDependencies() {Requires = new List<MetadataPackageSpec>(), Conflicts = new List<MetadataPackageSpec>()};
                foreach (var requirement in constraint.RequiredPackages)
                {
                    dependency.Requires.Add(new MetadataPackageSpec(){Id = requirement.PackageId.ToString(), Version = requirement.VersionInterval.ToString()});
                }

                foreach (var conflict in constraint.ConflictedPackages)
                {
                    dependency.Conflicts.Add(new MetadataPackageSpec() {Id = conflict.PackageId.ToString(), Version = conflict.VersionInterval.ToString() });
                }

                metaData.Dependencies.Add(dependency);

            }

            return metaData;
        }

        public void SerializeTestData(List<MetadataSection> packageMetadata, string outputPath)
        {
            var serializer = XmlCleanSerializer<List<MetadataSection>>.CreateForOrionNamespaces();
            using (var fileOutStream = new FileStream(Path.Combine(outputPath,"packages.xml"), FileMode.Create))
            {
                serializer.SerializeToStream(packageMetadata, fileOutStream);
            }
        }
    }
}
