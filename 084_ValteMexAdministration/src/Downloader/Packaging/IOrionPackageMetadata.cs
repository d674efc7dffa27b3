/*
 * Declares two contracts over a roots file: one that merges or rebuilds its package list from
 * installed Orion packages, and one that reads and writes the file's metadata directly.
 */
using System.Collections.Generic;
using ValteMex.Packaging.Core.ManifestSections.Metadata;

namespace ValteMex.Administration.Downloader.Packaging
{
    public interface IOrionPackageMetadata
    {
        void MergeOrionPackages(IReadOnlyCollection<OrionPackageReference> packages, string rootsFilePath);
        void RebuildRoots(IReadOnlyCollection<OrionPackageReference> packages, string rootsFilePath);
    }

    public interface IOrionPackageMetadataRepository
    {
        MetadataDependencies ReadRootsMetadata(string rootsFilePath);
        void WriteRootsMetadata(MetadataDependencies metadata, string rootsFilePath);
    }
}
