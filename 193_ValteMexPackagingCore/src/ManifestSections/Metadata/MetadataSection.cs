/*
 * Maps the metadata section of a package manifest for XmlSerializer and converts it into contract
 * types. ToPackageInfo builds a package info from the id, the version and one constraint set per
 * dependencies element, and MetadataPackageSpec turns each requires or conflicts entry into a
 * package spec.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.Build;

namespace ValteMex.Packaging.Core.ManifestSections.Metadata
{
    [XmlType("metadata")]
    [XmlRoot("metadata")]
    public class MetadataSection : IManifestSection
    {
        [XmlElement("id")]
        public string Id{ get; set; }

        [XmlElement("version")]
        public string Version{ get; set; }

        /// <summary>
        /// XmlElement on a list maps repeated dependencies elements directly under metadata, with
        /// no wrapper element.
        /// </summary>
        [XmlElement("dependencies")]
        public List<MetadataDependencies> Dependencies{ get; set; }

        public string Name => "metadata";

        public IPackageInfo ToPackageInfo()
        {
            var id = new PackageID(Id);
            var version = new System.Version(Version);
            // Absent dependencies elements leave the list null, which is read as no constraints.
            var requirements = Dependencies != null ? Dependencies.Select(item => item.ToContraints()) : Enumerable.Empty<IConstraints>();
            return new PackageInfo(id, version, requirements);
        }
    }

    [XmlType("dependencies")]
    public class MetadataDependencies
    {
        [XmlElement("requires")]
        public List<MetadataPackageSpec> Requires{ get; set; }

        [XmlElement("conflicts")]
        public List<MetadataPackageSpec> Conflicts{ get; set; }

        public IConstraints ToContraints()
        {
            var requiredPackages = Requires != null ? Requires.Select(item => item.ToPackageSpec()) : Enumerable.Empty<IPackageSpec>();
            var conflictedPackages = Conflicts != null ? Conflicts.Select(item => item.ToPackageSpec()) : Enumerable.Empty<IPackageSpec>();
            return new Constraints(requiredPackages, conflictedPackages);
        }
    }

    public class MetadataPackageSpec
    {
        [XmlAttribute("id")]
        public string Id{ get; set; }

        [XmlAttribute("version")]
        public string Version{ get; set; }

        public IPackageSpec ToPackageSpec()
        {
            var packageId = new PackageID(Id);
            var versionInterval = VersionInterval.Parse(Version);
            // These entries carry no feature, so the spec is built from id and version interval
            // alone.
            return new PackageSpec(packageId, versionInterval);
        }
    }
}
