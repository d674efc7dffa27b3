/*
 * Maintains an XML roots file that lists required Orion packages, with one entry per package id at
 * the highest version seen. MergeOrionPackages reads the current entries through
 * ReadRootsMetadata, combines them with the given packages and writes the result through
 * WriteRootsMetadata. RebuildRoots moves the old file to a .backup copy and writes only the given
 * packages. Both run under one static lock. Both reduce each id group with AggregatePackageSpecs
 * and write an empty Conflicts list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Core;
using ValteMex.Packaging.Core.ManifestSections.Metadata;
using SystemInterface.IO;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Downloader.Packaging
{
    public class OrionPackageMetadata : IOrionPackageMetadata, IOrionPackageMetadataRepository
    {
        public const string RootsFolder = @"Packaging\Roots\";
        public const string FalconRootsFile = @"Packaging\Roots\Orion.Installer.Packaging.roots";

        /// <summary>
        /// Creates instance of OrionPackageMetadata
        /// </summary>
        public OrionPackageMetadata(IFile file, IPath path, IDirectory directory, IFileStreamFactory fileStreamFactory, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(file, "file");
            Require.NotNull(path, "path");
            Require.NotNull(directory, "directory");
            Require.NotNull(fileStreamFactory, "fileStreamFactory");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.file = file;
            this.path = path;
            this.directory = directory;
            this.fileStreamFactory = fileStreamFactory;

            // The logger is keyed by the runtime type. The serializer is built once and reused for
            // every read and write.
            logger = loggerFactory(GetType());
            serializer = XmlCleanSerializer<MetadataDependencies>.CreateForEmptyNamespaces();
        }

        /// <summary>
        /// Merges the given list of installed Orion packages into the roots metadata file
        /// </summary>
        public void MergeOrionPackages(IReadOnlyCollection<OrionPackageReference> packages, string rootsFilePath)
        {
            // A null or empty input does nothing and leaves the file untouched, while RebuildRoots
            // throws for the same input.
            if (packages == null || !packages.Any())
            {
                logger.Debug("Skipping merging of Orion Packages. Nothing to merge.");
                return;
            }

            // syncLock is static, so all instances in the process share it, and merges and
            // rebuilds cannot interleave their reads and writes.
            lock (syncLock)
            {
                // Existing entries come first, so on an equal start version the new package wins.
                // Example: roots holds A 1.2 and the input has A 1.5 and B 2.0, so the result is A
                // 1.5 and B 2.0.
                var updatedReqs = ReadRootsMetadata(rootsFilePath).Requires.Select(r => r.ToPackageSpec())
                    .Concat(packages.Select(ToPackageSpec))
                    .GroupBy(spec => spec.PackageId)
                    .Select(g => g.Aggregate(AggregatePackageSpecs))
                    .Select(ToMetadataPackageSpec);

                // ToList runs the whole query, including reading the old entries, before the file
                // is reopened with FileMode.Create and truncated. Conflicts from the old file are
                // not carried over.
                WriteRootsMetadata(new MetadataDependencies {Requires = updatedReqs.ToList(), Conflicts = new List<ValteMex.Packaging.Core.ManifestSections.Metadata.MetadataPackageSpec>()},
                    rootsFilePath);
            }
            logger.Debug("Orion Packages are merged.");
        }

        /// <summary>
        /// Creates a packagingservice.roots metadata file from the given list of installed Orion packages
        /// </summary>
        public void RebuildRoots(IReadOnlyCollection<OrionPackageReference> packages, string rootsFilePath)
        {
            if (packages == null || !packages.Any())
            {
                throw new InvalidOperationException("Can't rebuild roots as no packages are installed.");
            }

            lock (syncLock)
            {
                // The backup moves the current file away, so the new list holds only the given
                // packages. A failed backup is only logged, and the file is still overwritten.
                BackupRoots(rootsFilePath);
                var updatedReqs = packages
                    .Select(ToPackageSpec)
                    .GroupBy(spec => spec.PackageId)
                    .Select(g => g.Aggregate(AggregatePackageSpecs))
                    .Select(ToMetadataPackageSpec);

                WriteRootsMetadata(new MetadataDependencies {Requires = updatedReqs.ToList(), Conflicts = new List<ValteMex.Packaging.Core.ManifestSections.Metadata.MetadataPackageSpec>()}, rootsFilePath);
            }
        }

        /// <summary>
        /// Reads metadata section from roots file
        /// </summary>
        public MetadataDependencies ReadRootsMetadata(string rootsFilePath)
        {
            // A missing file reads as empty Requires and Conflicts lists, so the first merge
            // creates the file.
            if (!file.Exists(rootsFilePath))
                return new MetadataDependencies { Requires = new List<ValteMex.Packaging.Core.ManifestSections.Metadata.MetadataPackageSpec>(), Conflicts = new List<ValteMex.Packaging.Core.ManifestSections.Metadata.MetadataPackageSpec>() };

            MetadataDependencies metadata;
            using (var fileStream = fileStreamFactory.Create(rootsFilePath, FileMode.Open, FileAccess.Read))
                metadata = serializer.DeserializeFromStream(fileStream.StreamInstance);
            return metadata;
        }

        /// <summary>
        /// Writes metadata section to roots file
        /// Overwrites file, if it already exists. Creates it otherwise
        /// </summary>
        public void WriteRootsMetadata(MetadataDependencies metadata, string rootsFilePath)
        {
            var directoryName = path.GetDirectoryName(rootsFilePath);
            // The parent directory is created on demand because FileMode.Create does not create
            // missing folders.
            if (!directory.Exists(directoryName))
                directory.CreateDirectory(directoryName);

            using (var fileStream = fileStreamFactory.Create(rootsFilePath, FileMode.Create, FileAccess.Write))
                serializer.SerializeToStream(metadata, fileStream.StreamInstance);
        }

        private IPackageSpec ToPackageSpec(OrionPackageReference package)
        {
            var packageNameVersion = package.GetOrionPackageId();
            // A blank id is only logged, and the spec is still built from it.
            if (string.IsNullOrWhiteSpace(packageNameVersion))
            {
                logger.Error($"Cannot parse orion package name from filename '{package.FileName}' with version {package.Version}");
            }

            return new PackageSpec(new PackageID(packageNameVersion), new VersionInterval(package.Version));
        }

        private ValteMex.Packaging.Core.ManifestSections.Metadata.MetadataPackageSpec ToMetadataPackageSpec(IPackageSpec spec) =>
            new ValteMex.Packaging.Core.ManifestSections.Metadata.MetadataPackageSpec
            {
                Id = $"{spec.PackageId}",
                Version = $"{new VersionInterval(spec.VersionInterval.StartVersion)}"
            };

        /// <summary>
        /// Returns a only when its start version is strictly higher, otherwise b. So 1.2 against
        /// 1.5 gives 1.5, and on equal versions the later element is kept.
        /// </summary>
        private IPackageSpec AggregatePackageSpecs(IPackageSpec a, IPackageSpec b) =>
            a.VersionInterval.StartVersion > b.VersionInterval.StartVersion ? a : b;

        /// <summary>
        /// Back up the roots file (if existing).
        /// </summary>
        private void BackupRoots(string rootsFilePath)
        {
            // File.Delete does not throw when no backup exists. File.Move throws when the roots
            // file is missing, and that error, like any other here, is caught and logged as a
            // warning.
            var backupPath = $"{rootsFilePath}.backup";
            try
            {
                logger.Info($"Deleting old backup if exists {backupPath}");
                System.IO.File.Delete(backupPath);
                logger.Info($"Backup of {rootsFilePath} to {backupPath}");
                System.IO.File.Move(rootsFilePath, backupPath);
            }
            catch (Exception ex)
            {
                logger.Warn("Unable to backup roots file", ex);
            }
        }

        private static readonly object syncLock = new object();

        private readonly IFile file;
        private readonly IPath path;
        private readonly IDirectory directory;
        private readonly IFileStreamFactory fileStreamFactory;

        private readonly XmlCleanSerializer<MetadataDependencies> serializer;
        private readonly ILogger logger;
    }
}
