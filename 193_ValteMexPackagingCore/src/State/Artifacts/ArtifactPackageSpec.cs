/*
 * XML model of a package spec: the id and the version interval text, stored as attributes.
 */
using System.Xml.Serialization;

namespace ValteMex.Packaging.Core.State.Artifacts
{
    public class ArtifactPackageSpec
    {
        [XmlAttribute("packageid")]
        public string PackageId { get; set; }
        [XmlAttribute("versions")]
        public string Versions { get; set; }
    }
}
